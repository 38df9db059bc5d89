/// <summary>
/// Runs a squad of up to four players over RabbitMQ queues and keeps the local roster in squadData.
/// Init subscribes the invite, response, refresh and fight handlers once for the local account. A
/// leader calls StartOwnSquad and InviteFriendsToSquad. An invited player answers with
/// ReturnInviteResponse and then StartExistingSquad, both using invitedFriendId to reach the
/// inviter's queues. UpdateSquad raises OnSquadUpdated for local listeners, and only a leader
/// publishes the roster; a coroutine drops invitations left unanswered for more than 12 seconds.
/// </summary>
public sealed class SquadManager
{
    /// <summary>
    /// Created on the first read of Instance and kept for the life of the program.
    /// </summary>
    private static SquadManager instance = null;

    SquadData squadData = new SquadData();

    /// <summary>
    /// The local player's account, replaced on every Init; its id addresses every queue this class
    /// sends on.
    /// </summary>
    private AccoutShortData Me;
    /// <summary>
    /// Keeps repeated Init calls from subscribing the queues again; Reset clears it so the next
    /// Init subscribes anew.
    /// </summary>
    private bool inited = false;
    /// <summary>
    /// Если этот игрок начал сквад
    /// </summary>
    private bool ownSquad = false;
    /// <summary>
    /// Id друга,который пригласил тебя
    /// </summary>
    private int invitedFriendId = 0;

    /// <summary>
    /// Пришло приглашение
    /// Будет передан Id и ник того, кто пригласил.
    /// (nick,id)
    /// </summary>
    public System.Action<string,int> OnGotInvited = null;

    /// <summary>
    ///Обновился состав сквада
    /// </summary>
    public System.Action<SquadData> OnSquadUpdated = null;
    /// <summary>
    ///Изменилось состояние участника сквада
    /// </summary>
    public System.Action<int, ESquadMemberState> OnSquadMemberStateChanged = null;

    /// <summary>
    /// Receives the "cancel" flag of a fight message.
    /// </summary>
    public System.Action<bool> OnSquadFight = null;

    public static SquadManager Instance
    {
        get
        {
            return instance ?? (instance = new SquadManager());
        }
    }

    public bool OwnSquad
    {
        get
        {
            return ownSquad;
        }
    }

    public SquadData Squad
    {
        get
        {
            return squadData;
        }
    }

    public bool InSquad { get; private set; }

    public int SquadId
    {
        get
        {
            // Slot 0 is taken as the squad's identity; gives -1 when squadData or slot 0 is null.
            return squadData != null ? (squadData[0] != null ? squadData[0].account.id : -1) : -1;
        }
    }
    public int SquadMembersCount
    {
        get
        {
            return squadData != null ? squadData.MembersCount : 0;
        }
    }

    public bool SquadFull
    {
        get
        {
            // Four is also the number of slots that IsSquadMember, SquadMemberState and the expiry
            // loop scan.
            return SquadMembersCount == 4; 
        }
    }

    /// <summary>
    /// Set on each received refresh and each refresh the leader publishes; holds default(DateTime)
    /// until then.
    /// </summary>
    System.DateTime lastSquadRefreshTime;
    public System.DateTime LastSquadRefreshTime
    {
        get
        {
            return lastSquadRefreshTime;
        }
    }

    public void Init(AccoutShortData meAccount)
    {
        Me = meAccount;
        if (!inited)
        {
            inited = true;
            // Queues are bound to the id of the account given on the first Init only.
            RabbitMQClient.Instance.InitializeSquadInviteQueue(OnGotInvitedCallback, Me.id);
            RabbitMQClient.Instance.InitializeSquadInviteResponseQueue(OnGotResponseCallback, Me.id);
            RabbitMQClient.Instance.InitializeSquadRefreshQueue(OnGotSquadRefreshCallback);
            RabbitMQClient.Instance.InitializeSquadFightQueue(OnGotFight);

        }
        // Later Init calls still run these lines and drop any pending invitation and membership.
        invitedFriendId = 0;
        InSquad = false;
        CoroutineExecuter.Stop(UpdateSquadMembersCoroutine);
    }

    public void Reset()
    {
        inited = false;
    }

    public bool IsSquadMember(int friendId)
    {
        // Unlike SquadId, this needs squadData to be non-null.
        for (int i = 0; i < 4; i++)
        {
            if (squadData[i] != null && squadData[i].account.id == friendId)
                return true;
        }
        return false;
    }
    public ESquadMemberState SquadMemberState(int friendId)
    {
        for (int i = 0; i < 4; i++)
        {
            if (squadData[i] != null &&  squadData[i].account.id == friendId)
                return squadData[i].state;
        }
        return ESquadMemberState.None;
    }

    void OnGotInvitedCallback(JSONObject inviteMessage)
    {
        // Invitations are ignored unless the local player is ONLINE.
        if (Me.Status == EFriendStatus.ONLINE)
        {
            OnGotInvited.SafeInvoke(inviteMessage["response"]["nickname"].str,(int)inviteMessage["response"]["id"].n);
            invitedFriendId = (int)inviteMessage["response"]["id"].n;
            // Binding to the inviter's refresh queue lets the roster arrive before the player
            // answers.
            RabbitMQClient.Instance.BindSquadRefreshQueue(invitedFriendId);
        }
    }

    /// <summary>
    /// Reads the "account" and "answer" fields that ReturnInviteResponse builds; true marks the
    /// responder Joined, false removes them, and UpdateSquad then republishes the roster.
    /// </summary>
    void OnGotResponseCallback(JSONObject responseMessage)
    {


        AccoutShortData responderAccount = UnityEngine.JsonUtility.FromJson<AccoutShortData>(responseMessage["response"]["account"].ToString());
        if (responseMessage["response"]["answer"].b)
        {
            squadData.InsertAccountInSquad(responderAccount, ESquadMemberState.Joined);

            OnSquadMemberStateChanged.Invoke(responderAccount.id, ESquadMemberState.Joined);
        }
        else
        {
            squadData.RemoveFromSquad(responderAccount.id);

            OnSquadMemberStateChanged.Invoke(responderAccount.id, ESquadMemberState.None);
        }

        UpdateSquad();
    }

    void OnGotSquadRefreshCallback(string json)
    {
        var squad = UnityEngine.JsonUtility.FromJson<SquadData>(json);
        OnSquadUpdated.SafeInvoke(squad);
        lastSquadRefreshTime = System.DateTime.Now;
        // A null roster is taken as a disbanded squad. Listeners have already received the null.
        if (squad == null)
        {
            InSquad = false;
            UnsubscribeFightAndRefresh();
        }
    }

    void OnGotFight(JSONObject fightMessage)
    {
        OnSquadFight.SafeInvoke(fightMessage["cancel"].b);
    }


    /// <summary>
    /// Makes this player leader with a fresh roster containing only themselves, then starts the
    /// expiry loop.
    /// </summary>
    public void StartOwnSquad()
    {
        ownSquad = true;
        InSquad = true;
        squadData.ClearMembers();
        squadData.InsertAccountInSquad(Me, ESquadMemberState.Joined);

        UpdateSquadMembersCoroutine = CoroutineExecuter.Execute(UpdateSquadMembers());

    }

    public void StartExistingSquad(SquadData data)
    {
        ownSquad = false;
        InSquad = true;
        // The given object becomes the roster itself rather than a copy.
        squadData = data;
        // invitedFriendId must already be set by OnGotInvitedCallback, or the binding targets id
        // 0.
        RabbitMQClient.Instance.BindSquadFightQueue(invitedFriendId);
    }

    public void InviteFriendsToSquad( AccoutShortData friendAccount)
    {

        // When no slot is free, nothing is sent and nothing changes.
        if (squadData.HasFreeSlot())
        {
            JSONObject inviteMessage = new JSONObject();
            // The receiver's OnGotInvitedCallback reads nickname and id from this "response"
            // object.
            inviteMessage.AddField("response", new JSONObject(UnityEngine.JsonUtility.ToJson(Me),-2,false,false));


            RabbitMQClient.Instance.SendSquadInvite(inviteMessage.ToString(), friendAccount.id);
            // Time.time is stored as the invite time that UpdateSquadMembers compares against.
            squadData.InsertAccountInSquad(friendAccount, ESquadMemberState.Invited, UnityEngine.Time.time);
            OnSquadMemberStateChanged.Invoke(friendAccount.id, ESquadMemberState.Invited);
            UpdateSquad();

        }
    }
    public void ReturnInviteResponse(bool accept)
    {
       
        JSONObject responseMessage= new JSONObject();
        JSONObject objResponse = new JSONObject();
        objResponse.AddField("account", new JSONObject(UnityEngine.JsonUtility.ToJson(Me),-2,false,false));
        objResponse.AddField("answer", accept);
        responseMessage.AddField("response", objResponse);
        // Goes to the inviter's response queue, so this must run before invitedFriendId is
        // cleared.
        RabbitMQClient.Instance.SendSquadResponse(responseMessage.ToString(),invitedFriendId);

        if (!accept)
        {
            UnsubscribeFightAndRefresh();
        }
    }
    public void LeaveSquad()
    {
        // Steps run in this order: stop expiry, clear the roster, publish an empty state if
        // leader, then decline as a member so the leader removes this player, and finally unbind.
        CoroutineExecuter.Stop(UpdateSquadMembersCoroutine);

        InSquad = false;
        squadData.ClearMembers();


        UpdateSquad(true);
        if (!ownSquad)
        {
            ReturnInviteResponse(false);

        }
        UnsubscribeFightAndRefresh();

    }
    public void Fight(bool cancel = false)
    {
        JSONObject fightMessage = new JSONObject();
        fightMessage.AddField("id", Me.id);
        fightMessage.AddField("cancel",cancel);
        // Sent on this player's own id; members receive it through the fight queue bound in
        // StartExistingSquad.
        RabbitMQClient.Instance.SendSquadFight(fightMessage.ToString(), Me.id);

    }

    public void UpdateSquad(bool destroy = false )
    {
        OnSquadUpdated.SafeInvoke(squadData);
        // Non-leaders only notify local listeners and publish nothing.
        if (ownSquad)
        {
            if (!destroy)
            {
                lastSquadRefreshTime = System.DateTime.Now;
                RabbitMQClient.Instance.SendSquadRefresh(squadData.GetSquadState(), Me.id);
            }
            else
            {
                InSquad = false;
                // An empty string tells members the squad is gone.
                RabbitMQClient.Instance.SendSquadRefresh(string.Empty, Me.id);
            }
        }
    }

    public void UnsubscribeFightAndRefresh()
    {
        RabbitMQClient.Instance.UnBindSquadRefreshQueue(invitedFriendId);

        // Only members bind a fight queue in this class, so only they unbind it.
        if (!ownSquad)
            RabbitMQClient.Instance.UnBindSquadFightQueue(invitedFriendId);

        // Zeroing it makes a later call unbind id 0.
        invitedFriendId = 0;
    }

    /// <summary>
    /// Kept so Init and LeaveSquad can stop the loop.
    /// </summary>
    UnityEngine.Coroutine UpdateSquadMembersCoroutine=null;
    System.Collections.IEnumerator UpdateSquadMembers()
    {
        while (true)
        {
            yield return null;
            if (squadData != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    if( squadData[i]!=null &&  squadData[i].account!=null && squadData[i].state == ESquadMemberState.Invited)
                        if(UnityEngine.Time.time-squadData[i].invitedTime>12)
                        {
                            OnSquadMemberStateChanged.SafeInvoke(squadData[i].account.id, ESquadMemberState.None);
                     
                            squadData.RemoveFromSquad(squadData[i].account.id);
                            UpdateSquad();
                        }

                }
            }
        }
    }
}
