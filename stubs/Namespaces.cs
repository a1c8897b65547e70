// Stand-in for the namespaces of FMOD for Unity, Nice Vibrations and Rewired.Utils, which the game only imports.
// It is not those libraries: nothing of them is called, so each namespace holds one empty marker type.
namespace FMODUnity { internal static class NamespaceMarker { } }
namespace MoreMountains.NiceVibrations { internal static class NamespaceMarker { } }
namespace MoreMountains.NiceVibrations.Demos { internal static class NamespaceMarker { } }
namespace Rewired.Utils { internal static class NamespaceMarker { } }
