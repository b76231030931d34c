using System;
using ValnoLio.Model.Business.Link;

namespace ValnoLio.Model.Business.Link.DataEntity
{
    [Serializable]
	public class TestMessage : MessageBase
    {
        

        public TestMessage(string send)
        {
        }
    }
}
