/*
 * Gives the rest of the game one static entry point to per-network social back ends, each a
 * SocialManagerCoreBase held in its own field and in allSocialManagers. Every call goes through
 * the lazily created Instance, picks the back end that matches the ESocialTarget, and falls back
 * to an empty string, false or an error callback when that back end is absent. Init wires this
 * class to each back end's login and init callbacks and re-raises them with the target attached,
 * so subscribers hear login results only after Init has run. Login results and logouts are also
 * written to PlayerPrefsManager under a per-network key, which lets IsConnectedTo answer across
 * restarts. Logout(bool) destroys the singleton, so the next access builds a fresh one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SocialManagerCore;

public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// Raised after a back end reports a login, and directly by Login when no back end exists for
    /// the target; an empty or null message means success.
    /// </summary>
    public delegate void OnLogin(string errorMessage, ESocialTarget target);
    public OnLogin            onLoginDelegates;

    /// <summary>
    /// Raised by Logout for every target it is called with, whether or not a back end handled the
    /// logout.
    /// </summary>
    public delegate void OnLogout(ESocialTarget target);
    public OnLogout           onLogoutDelegates;

    /// <summary>
    /// Raised once per back end when its init finishes, or once with ESocialTarget.NA when Init
    /// finds no back ends at all.
    /// </summary>
    public delegate void OnInitCompletedDelegate(string errorMessage, ESocialTarget target);
    public OnInitCompletedDelegate      onInitCompletedDelegates;

    /// <summary>
    /// Only the delegate type and field appear in this class, and nothing here invokes them.
    /// </summary>
    public delegate void OnGetInfoAboutMeDelegate(string errorMessage, ESocialTarget target, string userId);
    public OnGetInfoAboutMeDelegate      onGetInfoAboutMeDelegates;

    /// <summary>
    /// Checks Facebook, then Vkontakte, then Odnoklassniki, and takes the first network that is
    /// logged in. Returns an empty string when none is.
    /// </summary>
    public string CurrentSocialUserId
    {
        get
        {
            string userId = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
                userId = GetUserId(ESocialTarget.Facebook);
            else if (IsLoggedIn(ESocialTarget.Vkontakte))
                userId = GetUserId(ESocialTarget.Vkontakte);
            else if (IsLoggedIn(ESocialTarget.Odnoklassniki))
                userId = GetUserId(ESocialTarget.Odnoklassniki);

            return userId;
        }
    }

    public string CurrentSocialUserFirstName
    {
        get
        {
            string firstName = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
                firstName = GetUserFirstName(ESocialTarget.Facebook);
            else if (IsLoggedIn(ESocialTarget.Vkontakte))
                firstName = GetUserFirstName(ESocialTarget.Vkontakte);
            else if (IsLoggedIn(ESocialTarget.Odnoklassniki))
                firstName = GetUserFirstName(ESocialTarget.Odnoklassniki);            

            return firstName;
        }
    }

    /// <summary>
    /// Combines the first name from CurrentSocialUserFirstName with the second name from the same
    /// priority order. When nobody is logged in, the result is a single space, because both parts
    /// are empty.
    /// </summary>
    public string CurrentSocialUserName
    {
        get
        {
            string secondName = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
                secondName = GetUserSecondName(ESocialTarget.Facebook);
            else if (IsLoggedIn(ESocialTarget.Vkontakte))
                secondName = GetUserSecondName(ESocialTarget.Vkontakte);
            else if (IsLoggedIn(ESocialTarget.Odnoklassniki))
                secondName = GetUserSecondName(ESocialTarget.Odnoklassniki);            

            return string.Format("{0} {1}", CurrentSocialUserFirstName, secondName);
        }
    }

    /// <summary>
    /// Only Facebook is consulted, so a Vkontakte or Odnoklassniki login still yields an empty
    /// birthday here.
    /// </summary>
    public string CurrentSocialUserBirthday
    {
        get
        {
            string userbirthday = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
                userbirthday = GetUserBirthday(ESocialTarget.Facebook);           

            return userbirthday;
        }
    }

    /// <summary>
    /// Counts whole years, so someone born in December is reported a year older only once their
    /// birthday has passed, e.g. born 2000-12-31 gives 23 until 2024-12-31. Returns 0 when there is no
    /// Facebook login or no birthday.
    /// </summary>
    public int CurrentSocialUserAge
    {
        get
        {
            int age = 0;
            string userBirthday = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
                userBirthday = GetUserBirthday(ESocialTarget.Facebook);

            if (!string.IsNullOrEmpty(userBirthday))
            {
                // Parses with the current culture's date rules; Convert.ToDateTime throws a
                // FormatException for text it cannot read as a date.
                DateTime birthdate = Convert.ToDateTime(userBirthday);
                // This is the age the user reaches during the current calendar year, which may be
                // one too high.
                age = DateTime.Today.Year - birthdate.Year;
                // Moving today back by age years and comparing shows whether this year's birthday
                // is still ahead. For example, if the birthday is tomorrow, the shifted date falls
                // one day before the birth date, so one year is taken off.
                if (birthdate.Date > DateTime.Today.AddYears(-age))
                    age--;
            }

            return age;
        }
    }

    public string CurrentSocialUserGender
    {
        get
        {
            string userGender = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
                userGender = GetUserGender(ESocialTarget.Facebook);

            return userGender;
        }
    }

    /// <summary>
    /// ORs together the Facebook, Vkontakte and Odnoklassniki login states; GameCenter is not part
    /// of this check. Missing back ends count as logged out.
    /// </summary>
    public bool IsLoginedToSocial
    {
        get
        {
            bool isLogined = false;

            if (fbManager != null)
                isLogined = fbManager.IsLoggedIn;

            if (vkManager != null)
                isLogined |= vkManager.IsLoggedIn;

            if (okManager != null)
                isLogined |= okManager.IsLoggedIn;

            return isLogined;
        }
    }


    /// <summary>
    /// Reads the profile value from the matching back end, or returns an empty string for a missing
    /// back end or an unhandled target. Going through Instance creates the singleton if it does not
    /// exist yet. The name, birthday and gender getters below follow the same pattern.
    /// </summary>
    public static string GetUserId(ESocialTarget target)
    {
        string userId = string.Empty;

        if (target == ESocialTarget.Facebook)
        {
            if (Instance.fbManager != null)
                userId = Instance.fbManager.UserId;
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (Instance.vkManager != null)
                userId = Instance.vkManager.UserId;
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (Instance.okManager != null)
                userId = Instance.okManager.UserId;
        }

        return userId;
    }

    /// <summary>
    /// Only Facebook and Vkontakte are handled; every other target returns an empty string.
    /// </summary>
    public static string GetAccessToken(ESocialTarget target)
    {
        string accessToken = string.Empty;

        if (target == ESocialTarget.Facebook)
        {
            if (Instance.fbManager != null)
                accessToken = Instance.fbManager.AccessToken;
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (Instance.vkManager != null)
                accessToken = Instance.vkManager.AccessToken;
        }

        return accessToken;
    }

    public static string GetUserFirstName(ESocialTarget target)
    {
        string userFirstName = string.Empty;

        if (target == ESocialTarget.Facebook)
        {
            if (Instance.fbManager != null)
                userFirstName = Instance.fbManager.UserFirstName;
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (Instance.vkManager != null)
                userFirstName = Instance.vkManager.UserFirstName;
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (Instance.okManager != null)
                userFirstName = Instance.okManager.UserFirstName;
        }

        return userFirstName;
    }

    public static string GetUserSecondName(ESocialTarget target)
    {
        string userSecondName = string.Empty;

        if (target == ESocialTarget.Facebook)
        {
            if (Instance.fbManager != null)
                userSecondName = Instance.fbManager.UserSecondName;            
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (Instance.vkManager != null)
                userSecondName = Instance.vkManager.UserSecondName;            
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (Instance.okManager != null)
                userSecondName = Instance.okManager.UserSecondName;            
        }

        return userSecondName;
    }

    public static string GetUserBirthday(ESocialTarget target)
    {
        string userBirthday = string.Empty;

        if (target == ESocialTarget.Facebook)
        {
            if (Instance.fbManager != null)
                userBirthday = Instance.fbManager.UserBirthday;
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (Instance.vkManager != null)
                userBirthday = Instance.vkManager.UserBirthday;
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (Instance.okManager != null)
                userBirthday = Instance.okManager.UserBirthday;
        }

        return userBirthday;
    }

    public static string GetUserGender(ESocialTarget target)
    {
        string userGender = string.Empty;

        if (target == ESocialTarget.Facebook)
        {
            if (Instance.fbManager != null)
                userGender = Instance.fbManager.UserGender;
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (Instance.vkManager != null)
                userGender = Instance.vkManager.UserGender;
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (Instance.okManager != null)
                userGender = Instance.okManager.UserGender;
        }

        return userGender;
    }
    #region Singleton realization
    private static SocialManager mInstance = null;

    private List<SocialManagerCoreBase> allSocialManagers = new List<SocialManagerCoreBase>();

    public static SocialManager Instance
    {
        get
        {
            // Lazily builds a persistent GameObject carrying this component, so the manager
            // survives scene loads. In the shown code only the Facebook back end is attached and
            // added to allSocialManagers.
            if (mInstance == null)
            {
                 GameObject socialManager = new GameObject("_SocialManager");
                 mInstance = (SocialManager)socialManager.AddComponent(typeof(SocialManager));
                 DontDestroyOnLoad(mInstance);

                mInstance.fbManager = SocialManagerCore.FBSocialManagerCore.Instance;
                mInstance.allSocialManagers.Add(mInstance.fbManager);

                // mInstance is already assigned by this point, so the Instance access inside Reset
                // returns it instead of creating a second object.
                SocialManager.Reset();
            }

            return mInstance;
        }        
    }
    #endregion

    #region Init and Reset

    /// <summary>
    /// Calling Init repeatedly is harmless for subscriptions, because every handler is removed
    /// before it is added again and so never fires twice.
    /// </summary>
    public static void Init()
    {
        Instance.RemoveAllEventListners();

        Instance.SetupAllEventListners();

        // With no back ends, subscribers get one init callback carrying an error and target NA,
        // instead of waiting for callbacks that will never arrive.
        if (Instance.allSocialManagers.Count > 0)
        {
            for (int i = 0; i < Instance.allSocialManagers.Count; i++)
            {
                Instance.allSocialManagers[i].Init();
            }
        }
        else if (Instance.onInitCompletedDelegates != null)
        {
            Instance.onInitCompletedDelegates("Neither platform is supported. Please use define symbols to setup supported platforms", ESocialTarget.NA);
        }
    }

    private void SetupAllEventListners()
    {
        if (fbManager != null)
        {
            fbManager.onInitCompletedDelegates += OnFBInitCompleted;
            fbManager.onLoginDelegates += OnFBLogin;
        }

        if (vkManager != null)
        {
            vkManager.onInitCompletedDelegates += OnVKInitCompleted;
            vkManager.onLoginDelegates += OnVKLogin;
        }

        if (okManager != null)
        {
            okManager.onInitCompletedDelegates += OnOKInitCompleted;
            okManager.onLoginDelegates += OnOKLogin;
        }

        for (int i = 0; i < allSocialManagers.Count; i++)
        {
            allSocialManagers[i].SetupAllEventListners();
        }
    }

    private void RemoveAllEventListners()
    {
        if (fbManager != null)
        {
            fbManager.onInitCompletedDelegates -= OnFBInitCompleted;
            fbManager.onLoginDelegates -= OnFBLogin;
        }

        if (vkManager != null)
        {
            vkManager.onInitCompletedDelegates -= OnVKInitCompleted;
            vkManager.onLoginDelegates -= OnVKLogin;
        }

        if (okManager != null)
        {
            okManager.onInitCompletedDelegates -= OnOKInitCompleted;
            okManager.onLoginDelegates -= OnOKLogin;
        }

        for (int i = 0; i < allSocialManagers.Count; i++)
        {
            allSocialManagers[i].RemoveAllEventListners();
        }
    }

    /// <summary>
    /// SocialAll resets every registered back end. A named target resets only its own back end, if
    /// present, and ESocialTarget.NA does nothing.
    /// </summary>
    public static void Reset(ESocialTarget target = ESocialTarget.SocialAll)
    {
        if (target == ESocialTarget.SocialAll)
        {
            for (int i = 0; i < Instance.allSocialManagers.Count; i++)
            {
                Instance.allSocialManagers[i].Reset();
            }
        }
        else if (target == ESocialTarget.Facebook)
        {
            if (Instance.fbManager != null)
                Instance.fbManager.Reset();
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (Instance.vkManager != null)
                Instance.vkManager.Reset();
        }
        else if (target == ESocialTarget.GameCenter)
        {
            if (Instance.gcManager != null)
                Instance.gcManager.Reset();
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (Instance.okManager != null)
                Instance.okManager.Reset();
        }
    }
    #endregion

    #region Login Logout
    /// <summary>
    /// Resets every back end before logging in, so state left over from a previous session is
    /// cleared even for networks other than the target.
    /// </summary>
    public static void Login(ESocialTarget target)
    {
        SocialManager.Reset();
        SocialManagerCoreBase manager = null;

        if (target == ESocialTarget.Facebook)
            manager = Instance.fbManager;

        if (target == ESocialTarget.Vkontakte)
            manager = Instance.vkManager;

        if (target == ESocialTarget.GameCenter)
            manager = Instance.gcManager;

        if (target == ESocialTarget.Odnoklassniki)
            manager = Instance.okManager;

        if (manager != null)
        {
            manager.Login();
        }
        else
        {
            // A target with no back end gets an immediate failure callback whose message starts
            // with the enum name, for example "Facebook platform not supported...".
            if (Instance.onLoginDelegates != null)
                Instance.onLoginDelegates(target + " platform not supported. Please use define symbols to setup supported platforms", target);
        }
    }

    /// <summary>
    /// The logout event and the stored flag are updated even when the target has no back end, so
    /// the stored connection state is cleared regardless.
    /// </summary>
    public static void Logout(ESocialTarget target, bool complete)
    {
        SocialManagerCoreBase manager = null;

        if (target == ESocialTarget.Facebook && Instance.fbManager != null)
            manager = Instance.fbManager;

        if (target == ESocialTarget.Vkontakte && Instance.vkManager != null)
            manager = Instance.vkManager;

        if (target == ESocialTarget.GameCenter && Instance.gcManager != null)
            manager = Instance.gcManager;

        if (target == ESocialTarget.Odnoklassniki && Instance.okManager != null)
            manager = Instance.okManager;

        if (manager != null)
        {
            manager.Logout(complete);
        }

        if (Instance.onLogoutDelegates != null)
            Instance.onLogoutDelegates(target);

        // Sets the key for this target, for example "SocialConnectedToFacebook", to 0, which makes
        // IsConnectedTo return false.
        PlayerPrefsManager.SetInt(string.Concat(PrefsPrefix, target.ToString()), 0, false, true);
    }

    /// <summary>
    /// Walks every ESocialTarget value, including SocialAll and NA, so the logout event fires once
    /// per enum value.
    /// </summary>
    public static void Logout(bool complete)
    {
        foreach (ESocialTarget target in Enum.GetValues(typeof(ESocialTarget)))
        {
            Logout(target, complete);
        }

        // The loop above goes through Instance, so the singleton exists here. Destroying it and
        // clearing mInstance makes the next access rebuild everything and fetch the back ends
        // again.
        if (mInstance != null)
        {
            mInstance.RemoveAllEventListners();

            Destroy(mInstance.gameObject);
            mInstance = null;
        }
    }

    /// <summary>
    /// Returns false for a missing back end, but true for any target without its own branch, such
    /// as SocialAll or NA.
    /// </summary>
    public static bool IsLoggedIn(ESocialTarget target)
    {
        if (target == ESocialTarget.Facebook)
            return Instance.fbManager != null ? Instance.fbManager.IsLoggedIn : false;
        else if (target == ESocialTarget.GameCenter)
            return Instance.gcManager != null ? Instance.gcManager.IsLoggedIn : false;
        else if (target == ESocialTarget.Vkontakte)
            return Instance.vkManager != null ? Instance.vkManager.IsLoggedIn : false;
        else if (target == ESocialTarget.Odnoklassniki)
            return Instance.okManager != null ? Instance.okManager.IsLoggedIn : false;
        else
            return true;
    }
    #endregion


    /// <summary>
    /// Back ends looked up by target; a null field means that network is unavailable, and every
    /// method checks for this before use.
    /// </summary>
    private SocialManagerCoreBase fbManager;
    private SocialManagerCoreBase vkManager;
    private SocialManagerCoreBase gcManager;
    private SocialManagerCoreBase okManager;



    /// <summary>
    /// Prefix of the PlayerPrefsManager keys; the enum name is appended per network. A stored 1
    /// means the last login there succeeded and no logout has happened since.
    /// </summary>
    private const string PrefsPrefix = "SocialConnectedTo";
    public static bool IsConnectedTo(ESocialTarget target)
    {
        return PlayerPrefsManager.GetInt(string.Concat(PrefsPrefix, target.ToString()), 0, false) == 1;
    }

    /// <summary>
    /// Forwards the back end's result to subscribers first, then stores 1 for success (null or
    /// empty message) or 0 for failure. The VK and OK handlers below do the same for their own key.
    /// </summary>
    private void OnFBLogin(string errorMessage)
    {
        if (onLoginDelegates != null)
            onLoginDelegates(errorMessage, ESocialTarget.Facebook);

        PlayerPrefsManager.SetInt(string.Concat(PrefsPrefix, ESocialTarget.Facebook.ToString()), string.IsNullOrEmpty(errorMessage) ? 1 : 0, false, true);
    }

    private void OnVKLogin(string errorMessage)
    {
        if (onLoginDelegates != null)
            onLoginDelegates(errorMessage, ESocialTarget.Vkontakte);

        PlayerPrefsManager.SetInt(string.Concat(PrefsPrefix, ESocialTarget.Vkontakte.ToString()), string.IsNullOrEmpty(errorMessage) ? 1 : 0, false, true);
    }

    private void OnOKLogin(string errorMessage)
    {
        if (onLoginDelegates != null)
            onLoginDelegates(errorMessage, ESocialTarget.Odnoklassniki);

        PlayerPrefsManager.SetInt(string.Concat(PrefsPrefix, ESocialTarget.Odnoklassniki.ToString()), string.IsNullOrEmpty(errorMessage) ? 1 : 0, false, true);
    }

    /// <summary>
    /// Adds the network to the back end's init result before passing it on.
    /// </summary>
    private void OnFBInitCompleted(string errorMessage)
    {
        if (onInitCompletedDelegates != null)
            onInitCompletedDelegates(errorMessage, ESocialTarget.Facebook);
    }

    private void OnVKInitCompleted(string errorMessage)
    {
        if (onInitCompletedDelegates != null)
            onInitCompletedDelegates(errorMessage, ESocialTarget.Vkontakte);
    }

    private void OnOKInitCompleted(string errorMessage)
    {
        if (onInitCompletedDelegates != null)
            onInitCompletedDelegates(errorMessage, ESocialTarget.Odnoklassniki);
    }

    /// <summary>
    /// Does nothing unless the target's back end exists and is logged in; no result or error is
    /// reported either way.
    /// </summary>
    public void SendInviteRequest(ESocialTarget target)
    {
        if (target == ESocialTarget.Facebook)
        {
            if (fbManager != null && fbManager.IsLoggedIn)
                fbManager.ShowInviteBox();
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (vkManager != null && vkManager.IsLoggedIn)
                vkManager.ShowInviteBox();
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (okManager != null && okManager.IsLoggedIn)
                okManager.ShowInviteBox();
        }
    }

    public void SendHelpRequest(ESocialTarget target)
    {
        if (target == ESocialTarget.Facebook)
        {
            if (fbManager != null && fbManager.IsLoggedIn)
                fbManager.SendHelpRequest();
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            // For Vkontakte the invite box is shown right after the help request.
            if (vkManager != null && vkManager.IsLoggedIn)
            {
                vkManager.SendHelpRequest();
                vkManager.ShowInviteBox();
            }
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (okManager != null && okManager.IsLoggedIn)
                okManager.SendHelpRequest();
        }
    }

    /// <summary>
    /// Returns true when the target's back end exists and is logged in, and false for any other
    /// target or state.
    /// </summary>
    public bool SendGift(ESocialTarget target, string objectID)
    {
        if (target == ESocialTarget.Facebook)
        {
            if (fbManager != null && fbManager.IsLoggedIn)
            {
                fbManager.SendGift(objectID);
                return true;
            }
        }
        else if (target == ESocialTarget.Vkontakte)
        {
            if (vkManager != null && vkManager.IsLoggedIn)
            {
                return true;
            }
        }
        else if (target == ESocialTarget.Odnoklassniki)
        {
            if (okManager != null && okManager.IsLoggedIn)
            {
                okManager.SendGift(objectID);
                return true;
            }
        }

        return false;
    }
}
