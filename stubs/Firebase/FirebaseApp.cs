// Stand-in for Firebase (Firebase.FirebaseApp, Firebase.DependencyStatus): the dependency check
// answers Available at once, as a completed task.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            UnityEngine.Debug.Log("[Firebase] CheckAndFixDependenciesAsync: Available");
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
