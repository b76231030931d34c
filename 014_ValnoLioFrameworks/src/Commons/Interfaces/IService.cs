using ValnoLio.Frameworks.Commons.Delegates;

namespace ValnoLio.Frameworks.Commons.Interfaces
{
    public delegate void OnMessageHandler(object sender, OnMessageEventArgs e);

    /// <summary>A service that a host initializes, starts and stops (e.g. a message-bus plug-in).</summary>
    public interface IService
    {
        string Name { get; set; }
        bool IsActive { get; }
        event OnMessageHandler OnMessage;
        void Initialize();
        void Start();
        void Stop();
        void Dispose();
    }
}
