// Stand-in for Firebase (core): dependencies are always available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task FixDependenciesAsync()
        {
            // Completes at once; Firebase would attempt repairs.
            return Task.CompletedTask;
        }
    }
}
