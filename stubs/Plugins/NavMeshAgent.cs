// Stand-in for Unity's NavMeshAgent: only a field type in the game; no navigation.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
