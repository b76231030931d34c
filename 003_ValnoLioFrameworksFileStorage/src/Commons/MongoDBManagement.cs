/*
 * The connection manager the GridFS backend (MongodbStorage, MongoGridFsOperator) is written
 * against: the official driver's manager under the name those files use (CurrentDb, OpenMogoDB).
 */
namespace ValnoLio.Frameworks.FileStorage.Commons
{
    public class MongoDBManagement : MongoDBOfficialDiverManager
    {
        public MongoDBManagement(string connectString, string dbName) : base(connectString, dbName)
        {
        }
    }
}
