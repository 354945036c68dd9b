// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D), which no package registry serves:
// only the Device constructor that wraps the viewer's native IDirect3DDevice9 pointer.
using System;

namespace Microsoft.DirectX.Direct3D
{
    public class Device
    {
        public Device(IntPtr unmanagedObject) { }
    }
}
