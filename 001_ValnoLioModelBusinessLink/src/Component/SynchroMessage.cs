using System;

namespace ValnoLio.Model.Business.Link.Component
{
      [Serializable]
    internal class SynchroMessage : LinkMessage
    {

    }
}
