// Stand-in for Firebase Auth (Firebase.Auth): signs in with a Facebook stand-in token; the user id derives from the Facebook id in it.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        static readonly FirebaseAuth defaultInstance = new FirebaseAuth();

        public static FirebaseAuth DefaultInstance
        {
            get { return defaultInstance; }
        }

        public event EventHandler StateChanged;

        /// <summary>
        /// Kept in memory only; null when signed out.
        /// </summary>
        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            // The Facebook stand-in issues tokens of the form "facebook-stand-in:<facebook id>".
            string prefix = "facebook-stand-in:";
            if (credential == null || credential.token == null || !credential.token.StartsWith(prefix) || credential.token.Length == prefix.Length)
            {
                Console.WriteLine("Firebase Auth: sign-in refused, invalid access token");
                return Task.FromException<FirebaseUser>(new InvalidOperationException("Firebase Auth: invalid access token"));
            }
            string userId = "facebook_" + credential.token.Substring(prefix.Length);
            if (CurrentUser == null || CurrentUser.UserId != userId)
            {
                CurrentUser = new FirebaseUser(userId);
                Console.WriteLine("Firebase Auth: signed in " + userId);
                RaiseStateChanged();
            }
            return Task.FromResult(CurrentUser);
        }

        public void SignOut()
        {
            if (CurrentUser != null)
            {
                Console.WriteLine("Firebase Auth: signed out " + CurrentUser.UserId);
                CurrentUser = null;
                RaiseStateChanged();
            }
        }

        void RaiseStateChanged()
        {
            EventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }

        /// <summary>
        /// The token carries no name, so this stays null.
        /// </summary>
        public string DisplayName { get; private set; }
    }

    public class Credential
    {
        internal readonly string token;

        internal Credential(string token)
        {
            this.token = token;
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential(accessToken);
        }
    }
}
