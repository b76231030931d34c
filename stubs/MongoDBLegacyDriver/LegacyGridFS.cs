/*
 * Replacement for the members of the samus mongodb-csharp driver (MongoDB.Document,
 * MongoDB.GridFS.GridFile / GridFileStream / GridFileInfo) that 003's MongoGridFsOperator calls; no
 * registry serves that driver. Compiled into ValnoLio.Frameworks.FileStorage as internal types, so
 * the MongoDB namespace they add is seen only there. The work is handed on to mongocsharpdriver
 * 1.9.2's own GridFS (MongoDB.Driver.GridFS.MongoGridFS): a GridFile is a GridFS root, a
 * GridFileStream is the file's content in memory, uploaded when a stream from Create is closed.
 */
using System.Collections.Generic;
using System.IO;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.GridFS;

namespace MongoDB
{
    /// <summary>A query or result document; a QueryDocument, so it goes to the driver as it is.</summary>
    internal class Document : QueryDocument
    {
        public Document()
        {
        }

        public Document(string key, BsonValue value) : base(key, value)
        {
        }

        public Document(IEnumerable<BsonElement> elements) : base(elements)
        {
        }
    }
}

namespace MongoDB.GridFS
{
    /// <summary>One GridFS root (root.files / root.chunks) of a database; "fs" when none is named.</summary>
    internal class GridFile
    {
        private readonly MongoGridFS gridFS;

        public GridFile(MongoDatabase db) : this(db, "fs")
        {
        }

        public GridFile(MongoDatabase db, string root)
        {
            gridFS = db.GetGridFS(new MongoGridFSSettings { Root = root });
        }

        /// <summary>The root's files collection.</summary>
        public GridFileCollection Files
        {
            get { return new GridFileCollection(gridFS.Files); }
        }

        /// <summary>A new file under this name, stored when the stream is closed.</summary>
        public GridFileStream Create(string filename)
        {
            return new GridFileStream(gridFS, filename, gridFS.Settings.ChunkSize);
        }

        /// <summary>The newest file under this name, read whole.</summary>
        public GridFileStream OpenRead(string filename)
        {
            var stream = new GridFileStream(null, filename, gridFS.Settings.ChunkSize);
            gridFS.Download(stream, filename);
            stream.Position = 0;
            return stream;
        }

        /// <summary>Deletes every file (record and chunks) the query matches.</summary>
        public void Delete(Document query)
        {
            gridFS.Delete(query);
        }
    }

    internal class GridFileCollection
    {
        private readonly MongoCollection<BsonDocument> collection;

        public GridFileCollection(MongoCollection<BsonDocument> collection)
        {
            this.collection = collection;
        }

        public Document FindOne(Document query)
        {
            BsonDocument found = collection.FindOne(query);
            return found == null ? null : new Document(found);
        }
    }

    internal class GridFileInfo
    {
        public int ChunkSize { get; set; }
    }

    internal class GridFileStream : MemoryStream
    {
        private MongoGridFS uploadTo;
        private readonly string filename;

        internal GridFileStream(MongoGridFS uploadTo, string filename, int chunkSize)
        {
            this.uploadTo = uploadTo;
            this.filename = filename;
            GridFileInfo = new GridFileInfo { ChunkSize = chunkSize };
        }

        public GridFileInfo GridFileInfo { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && uploadTo != null)
            {
                MongoGridFS target = uploadTo;
                uploadTo = null;
                Position = 0;
                target.Upload(this, filename, new MongoGridFSCreateOptions { ChunkSize = GridFileInfo.ChunkSize });
            }
            base.Dispose(disposing);
        }
    }
}
