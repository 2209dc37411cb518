// Stand-in for the IrisSkin skin library's SkinEngine: it holds the settings that frmReg gives it
// and skins nothing, since the real library re-skins windows through Windows hooks that Mono lacks.
using System.ComponentModel;
using System.IO;

namespace Sunisoft.IrisSkin
{
    public class SkinEngine : Component
    {
        public SkinEngine(Component component)
        {
        }

        public string SerialNumber { get; set; }

        public string SkinFile { get; set; }

        public Stream SkinStreamMain { get; set; }
    }
}
