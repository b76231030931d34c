using System;

namespace ValnoLio.Frameworks.Commons.Delegates
{
    /// <summary>A text message that a service reports to its host.</summary>
    public class OnMessageEventArgs : EventArgs
    {
        public OnMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
