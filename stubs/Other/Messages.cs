// Stand-in for the com.ootii.Messages plug-in (outside code, not in this project): VideoDialog imports
// the namespace and calls nothing in it. A namespace with no type does not reach the assemblies that
// reference this one, so it holds one internal, unused type.
namespace com.ootii.Messages
{
    internal static class MessagesNamespace
    {
    }
}
