// Stand-in for XNA's GamerServices: the Xbox Live sign-in, the Guide and the store, which
// MonoGame does not have and no registry serves. It answers unpaid: the game stays in trial
// mode, no gamer is signed in, the marketplace never completes a purchase. Only a test's own
// call (through the internal members) may change that. Message boxes and the marketplace are
// written to standard output.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public class GamerPrivilegeException : Exception { }

    public class GuideAlreadyVisibleException : Exception { }

    public abstract class Gamer
    {
        internal static readonly List<SignedInGamer> signedIn = new List<SignedInGamer>();

        public static ReadOnlyCollection<SignedInGamer> SignedInGamers => signedIn.AsReadOnly();
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer() { }

        public PlayerIndex PlayerIndex { get; internal set; }
        public bool IsGuest { get; internal set; }
        public bool IsSignedInToLive { get; internal set; }
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible { get; private set; }

        public static void ShowMarketplace(PlayerIndex player)
        {
            if (IsVisible)
                throw new GuideAlreadyVisibleException();
            Console.WriteLine("Marketplace opened for player " + player);
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            if (IsVisible)
                throw new GuideAlreadyVisibleException();
            IsVisible = true;
            Console.WriteLine("Message box: " + title);
            Console.WriteLine(text);
            // Nobody is there to choose, so the box closes on its focused button.
            var result = new Task<int?>(_ => focusButton, state);
            result.RunSynchronously();
            callback?.Invoke(result);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            IsVisible = false;
            return ((Task<int?>)result).Result;
        }
    }
}

namespace Microsoft.Xna.Framework.Net { }

namespace Microsoft.Xna.Framework.Storage { }
