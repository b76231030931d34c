using System.Diagnostics;

namespace ValnoLio.Model.Business.CloudProcess
{
    /// <summary>
    /// A processing node as the cloud dispatcher sees it: where and how to call it (URI, binding,
    /// service contract), its state and the settings the dispatcher keeps for choosing nodes.
    /// </summary>
    public interface INodeProcessor
    {
        string URI { get; }
        string BindingName { get; }
        /// <summary>"binding type full name^assembly full name".</summary>
        string BindingTypeString { get; }
        string ServiceContractTypeName { get; }
        string Id { get; set; }
        NodeProcessorState NodeProcessorState { get; set; }
        Stopwatch ReadyTimeout { get; set; }
        string Params { get; set; }
    }

    /// <summary>The node's state: ready for a job, or working on one the dispatcher gave it.</summary>
    public enum NodeProcessorState
    {
        InReady,
        InProcess
    }
}
