/*
 * Works out whether the player can join the squad being viewed, then runs the join or join-request
 * flow. OpenViewSquad must run first. It stores the squad and the view, builds a join state from
 * the player's squad, rank, the squad's capacity and type, and any pending request, then sends
 * that state to the view. Request and direct-join paths both ask for confirmation before replacing
 * another pending request. Each subscribes a handler that removes itself, then calls the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewSquadContextController : MonoBehaviour
{
    ViewSquadContextLobby _viewSquadContext;

    SquadData _squadData;
    JoinSquadState _joinSquadState;

    private void OnEnable()
    {
        // Subscribed only while enabled, so join responses update the view only while this
        // component is active.
        GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionRespondSquadJoinRequest += OnRespondSquadJoinRequest;
    }

    private void OnDisable()
    {
        // Skips unsubscribing when LobbyModel is already null, avoiding a null dereference.
        if (GameEnvironment.Instance.LobbyModel != null)
        {
            GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionRespondSquadJoinRequest -= OnRespondSquadJoinRequest;
        }
    }

    public void OpenViewSquad(SquadData squad, List<SquadUserData> squadMembers)
    {
        _squadData = squad;
        _viewSquadContext = LobbySceneManager.Instance.MainContext.ViewSquadContextLobby;

        CustomPlayerDatas data = GameEnvironment.Instance.Player.GetData();

        // Needs no current squad, a rank at or above the unlock level and a free slot; for
        // example, 20 members out of a capacity of 20 gives NotAvailable.
        bool available = string.IsNullOrEmpty(data.squad) && GameEnvironment.Instance.Player.GetCurrentRankLevel() >= GameEnvironment.Instance.StaticData.GetSettings().lobby.unlockLevelSquad && squad.members < squad.capacity;
        bool isOpenSquad = squad.type.Equals("open");
        // Only the first squadJoinRequest entry is compared, so the list must hold at least one
        // element.
        bool isSendRequest = string.Equals(data.squadJoinRequest[0].id, squad.id);

        // An available open squad keeps Available, meaning a direct join; closed squads need a
        // request instead.
        _joinSquadState = JoinSquadState.Available;

        if (!available)
        {
            _joinSquadState = JoinSquadState.NotAvailable;
        }
        else
        {
            if (!isOpenSquad)
            {
                if (isSendRequest)
                {
                    _joinSquadState = JoinSquadState.RequestWasSent;
                }
                else
                {
                    _joinSquadState = JoinSquadState.SendRequest;
                }
            }
        }

        _viewSquadContext.ShowInfoSquad(squad, squadMembers);
        _viewSquadContext.UpdateJoinState(_joinSquadState);
    }

    public void SendRequestJoinSquad()
    {
        // A request already sent to this squad is not sent again.
        if (_joinSquadState == JoinSquadState.RequestWasSent)
        {
            return;
        }

        SquadToJoinData squadJoin = GameEnvironment.Instance.Player.GetData().squadJoinRequest[0];

        // A non-empty id means a request is already pending; the dialog names that squad and sends
        // the new request only on confirm.
        if (!string.IsNullOrEmpty(squadJoin.id))
        {
            MsgInfoTwoButtons.Open(Localization.CheckKey("TK_JOIN_SQUAD_REQUEST_DUPLICATE_TITLE"),
                string.Format(Localization.CheckKey("TK_JOIN_SQUAD_REQUEST_DUPLICATE_DESC"), squadJoin.name),
                () => SendRequestApplyToJoinSquad(),
                () => { },
                Localization.CheckKey("TK_SEND_SQUAD_JOIN_REQUEST_TITLE").ToUpper());

            return;
        }

        SendRequestApplyToJoinSquad();
    }

    void OnRespondSquadJoinRequest(bool isAccept)
    {
        if (isAccept)
        {
            LobbySceneManager.Instance.MainContext.OnSquardWindowClick();
            return;
        }

        // A decline matters only when this view shows a sent request; reverting the state lets the
        // player send again.
        if (_joinSquadState == JoinSquadState.RequestWasSent)
        {
            _joinSquadState = JoinSquadState.SendRequest;

            _viewSquadContext.UpdateJoinState(_joinSquadState);
        }
    }

    private void SendRequestApplyToJoinSquad()
    {
        // Subscribed before the call; the handler removes itself, so each call handles one success
        // response.
        GameEnvironment.Instance.NetProvider.EventsAgregator.ApplyToJoinSquadEvent.ResponseSuccess += OnApplyJoinSquadResult;
        GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ApplyToJoinSquad(_squadData.id);
    }

    void OnApplyJoinSquadResult()
    {
        GameEnvironment.Instance.NetProvider.EventsAgregator.ApplyToJoinSquadEvent.ResponseSuccess -= OnApplyJoinSquadResult;

        _joinSquadState = JoinSquadState.RequestWasSent;

        // Records this squad as the pending request; later OpenViewSquad calls compare against it.
        GameEnvironment.Instance.Player.GetData().SetSquadToJoin(_squadData.id, _squadData.name);

        _viewSquadContext.UpdateJoinState(_joinSquadState);
    }

    public void JoinClan()
    {
        // Blocks joining when no squad id is set or the computed state forbids it.
        if (string.IsNullOrEmpty(_squadData.id) || _joinSquadState == JoinSquadState.NotAvailable)
        {
            return;
        }

        SquadToJoinData squadJoin = GameEnvironment.Instance.Player.GetData().squadJoinRequest[0];

        if (!string.IsNullOrEmpty(squadJoin.id))
        {
            MsgInfoTwoButtons.Open(Localization.CheckKey("TK_JOIN_SQUAD_REQUEST_DUPLICATE_TITLE"),
                string.Format(Localization.CheckKey("TK_JOIN_SQUAD_REQUEST_DUPLICATE_DESC"), squadJoin.name),
                () => SendJoinSquad(),
                () => { },
                Localization.CheckKey("TK_SEND_SQUAD_JOIN_REQUEST_TITLE").ToUpper());

            return;
        }

        SendJoinSquad();
    }

    private void SendJoinSquad()
    {
        // One-shot subscription; after the join completes, the squad window is opened.
        GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionJoinSquad += ProcessJoinClan;
        GameEnvironment.Instance.LobbyModel.SquadLobbyModel.JoinSquad(_squadData.id, false);
    }

    private void ProcessJoinClan()
    {
        GameEnvironment.Instance.LobbyModel.SquadLobbyModel.ActionJoinSquad -= ProcessJoinClan;

        LobbySceneManager.Instance.MainContext.OnSquardWindowClick();
    }
}
