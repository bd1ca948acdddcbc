/*
 * Keeps a single Firebase Auth wrapper that follows the SDK's signed-in user, and signs in or out
 * when the social network reports a login or logout. The first read of Instance checks Firebase
 * dependencies, repairing them asynchronously when needed. Only after that does it fetch the auth
 * object and subscribe to its state changes. Until then auth is null, and sign-in and sign-out
 * requests are skipped.
 */
using Firebase;
using UnityEngine;

namespace RalmeNex.FirebaseCloud
{
    using ISocialNetwork = RalmeNex.Social.ISocialNetwork;
    using IAuthDelegate = RalmeNex.Social.IAuthDelegate;

    public class FirebaseAuth : IAuthDelegate
    {
        private static FirebaseAuth instance;

        Firebase.Auth.FirebaseAuth auth;
        Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

        private FirebaseAuth()
        {
            dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
            if (dependencyStatus != Firebase.DependencyStatus.Available)
            {
                Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
                {
                    dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                    if (dependencyStatus == Firebase.DependencyStatus.Available)
                    {
                        InitializeFirebase();
                    }
                    else
                    {
                        Debug.LogError(
                          "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    }
                });
            }
            else
            {
                InitializeFirebase();
            }
        }

        private void InitializeFirebase()
        {
            auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
            auth.StateChanged += AuthStateChanged;
            // Calling the handler once by hand picks up a user who was already signed in before
            // the subscription.
            AuthStateChanged(this, null);
        }

        public static FirebaseAuth Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FirebaseAuth();
                }
                return instance;
            }
        }

        public Firebase.Auth.FirebaseUser User { get; private set; }

        void AuthStateChanged(object sender, System.EventArgs eventArgs)
        {
            // A change of user with both values non-null counts as a sign-in and replaces User; a
            // null CurrentUser with a stored User counts as a sign-out.
            if (auth.CurrentUser != User)
            {
                bool signedIn = User != auth.CurrentUser && auth.CurrentUser != null;
                if (!signedIn && User != null)
                {
                    Debug.Log("Firebase Signed out " + User.UserId);
                    User = null;
                }
                if (signedIn)
                {
                    User = auth.CurrentUser;
                    Debug.Log("Firebase Signed in " + User.UserId + " : " + (User.DisplayName ?? ""));
                }
            }
        }

        public void OnLoggedIn(ISocialNetwork network)
        {
            // Builds a Facebook credential from the network's access token. The asynchronous
            // sign-in is not awaited, and User changes later through AuthStateChanged.
            Firebase.Auth.Credential credential = Firebase.Auth.FacebookAuthProvider.GetCredential(network.AccessToken);
            
            if (auth != null)
                auth.SignInWithCredentialAsync(credential);
        }

        public void OnLogout(ISocialNetwork network)
        {
            if (auth != null)
                auth.SignOut();
        }
    }
}
