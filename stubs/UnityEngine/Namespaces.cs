// Part of the stand-in for the Unity engine: namespaces that scripts import but take nothing from.
namespace UnityEngine.UI { static class NamespaceHolder {} }
namespace UnityEngine.Rendering { static class NamespaceHolder {} }
namespace UnityEngine.Advertisements { static class NamespaceHolder {} }
