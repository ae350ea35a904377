// Stands in for Unity's UnityEngine.Social (the sign-in service API): there is no Game Center here, so the local user never signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser mLocalUser = new NoServiceLocalUser();

        public static ILocalUser localUser { get { return mLocalUser; } }

        private sealed class NoServiceLocalUser : ILocalUser
        {
            public string userName { get { return string.Empty; } }
            public string id { get { return string.Empty; } }
            public bool authenticated { get { return false; } }

            // No sign-in service answers: the attempt fails.
            public void Authenticate(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
    }
}
