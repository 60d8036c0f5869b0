// Stand-in for Photon PUN Classic's namespace Photon: only there so `using Photon;` compiles (no Photon.MonoBehaviour, which would clash with UnityEngine's).
namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
