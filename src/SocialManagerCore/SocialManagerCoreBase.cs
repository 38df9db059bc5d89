/*
 * Defines the common shape that SocialManager expects from every social network back end: login
 * state, profile fields, an access token, invites, help requests and gifts. Each member is virtual
 * or auto-implemented, with empty or false defaults. A type that leaves a member unchanged
 * therefore does nothing, reports itself as logged out, or exposes null profile values.
 * SocialManager subscribes to the two delegates below and re-raises them with the network
 * attached.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;

namespace SocialManagerCore
{
    public class SocialManagerCoreBase : MonoBehaviour
    {
        public delegate void OnLogin(string errorMessage);
        public OnLogin            onLoginDelegates;

        public delegate void OnInitCompletedDelegate(string errorMessage);
        public OnInitCompletedDelegate      onInitCompletedDelegates;

        public virtual void SetupAllEventListners()
        {

        }

        public virtual void RemoveAllEventListners()
        {

        }

        public virtual void Init()
        {

        }

        public virtual void Reset()
        {

        }

        /// <summary>
        /// False unless a subclass overrides it; SocialManager reads this before every invite, help
        /// or gift call.
        /// </summary>
        public virtual bool IsLoggedIn
        {
            get { return false; }
        }

        public virtual void Login()
        {

        }

        public virtual void Logout(bool complete)
        {

        }

        public virtual string AccessToken
        {
            get;
            protected set;
        }

        public virtual string UserId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set only by this type or a subclass; a value that was never set reads as null.
        /// </summary>
        public string UserFirstName
        {
            get;
            protected set;
        }

        public string UserSecondName
        {
            get;
            protected set;
        }

        public string UserGender
        {
            get;
            protected set;
        }

        public string UserBirthday
        {
            get;
            protected set;
        }

        public virtual void SendHelpRequest()
        {

        }

        public virtual void ShowInviteBox()
        {
            
        }

        public virtual void SendGift(string objectID)
        {

        }
    }
}
