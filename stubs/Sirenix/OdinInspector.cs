// Stand-in for the Odin Inspector editor add-on's serialized base classes. Not Odin: they add
// nothing to Unity's MonoBehaviour and ScriptableObject here.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public class SerializedScriptableObject : ScriptableObject
    {
    }
}
