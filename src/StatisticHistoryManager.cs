/*
 * Copies battle statistic updates into the main player's context. Start caches the battle and
 * statistic models and the context, then subscribes to their events. Joining a room picks one of
 * two exclusive modes: squad match is handled as two teams, and any other mode as one list. Each
 * update is dispatched by type: INIT clears and refills, UPDATE refills, HIT refreshes hit data
 * (and in team mode the point split), and GAME_OVER hands over final results.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatisticHistoryManager : MonoBehaviour
    {
        /// <summary>
        /// Target of every write. It is taken from BattleSceneManager, so this component needs that
        /// manager in the scene at Start.
        /// </summary>
        private PlayerContext MainPlayerContext;

        /// <summary>
        /// Both flags are false until OnJoinBattleRoom runs, so statistic updates arriving earlier
        /// are ignored.
        /// </summary>
        private bool isTeamBattle, isSingleBattle;

        List<PlayerStatisticData> _playersStatisticList;
        IBattleModel _battleModel;
        IBattleStatisticModel _battleStatisticModel;

        void Start()
        {
            _battleModel = GameEnvironment.Instance.BattleModel;
            _battleStatisticModel = _battleModel.BattleStatisticModel;
            _playersStatisticList = new List<PlayerStatisticData>();
            MainPlayerContext = BattleSceneManager.Instance.MainContext.PlayerContext;
            RegisterAction();
        }

        #region Subscribe/Unsubscribe

        private void RegisterAction()
        {
            _battleStatisticModel.ActionUpdateStatistics += OnUpdateStatistics;
            _battleModel.ActionJoinBattleRoom += OnJoinBattleRoom;
        }

        private void UnregisterActions()
        {
            // Checks HasInstance first, so unsubscribing touches the models only while
            // GameEnvironment still exists.
            if (GameEnvironment.HasInstance)
            {
                if (_battleModel != null)
                {
                    _battleModel.ActionJoinBattleRoom -= OnJoinBattleRoom;
                }
                if (_battleStatisticModel != null)
                {
                    _battleStatisticModel.ActionUpdateStatistics -= OnUpdateStatistics;
                }
            }
        }

        private void OnDestroy()
        {
            UnregisterActions();
        }

        #endregion

        private void OnJoinBattleRoom(JoinRoomData room)
        {
            // Exactly one flag ends true: SQUAD_MATCH is the team mode, and every other mode is
            // single.
            isTeamBattle = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH;
            isSingleBattle = _battleModel.GetBattleMode() != BattleMode.SQUAD_MATCH;
        }

        /// <summary>
        /// Updates the clans info.
        /// </summary>
        /// <param name="isFirst">If set to <c>true</c> is first.</param>
        private void UpdateClansInfo(TeamData teamData, bool isFirst)
        {
            // isFirst selects the blue side, otherwise red, and a null team changes nothing. An
            // empty team name falls back to the localized TK_TEAMBOTS_NAME. The red emblem also
            // falls back to default_emblem when the name is empty, while the blue one always comes
            // from the avatar id.
            if (teamData != null)
            {
                if (isFirst)
                {
                    MainPlayerContext.BlueClanName = Utils.IsNullOrEmpty(teamData.name) ? Localization.CheckKey("TK_TEAMBOTS_NAME") : teamData.name;
                    MainPlayerContext.BlueClanEmblemIcon = Utils.GetSquadEmblemById(teamData.avatar);
                }
                else
                {
                    MainPlayerContext.RedClanName = Utils.IsNullOrEmpty(teamData.name) ? Localization.CheckKey("TK_TEAMBOTS_NAME") : teamData.name;
                    MainPlayerContext.RedClanEmblemIcon = Utils.IsNullOrEmpty(teamData.name) ? Utils.GetSquadEmblemIconByName("default_emblem") : Utils.GetSquadEmblemById(teamData.avatar);
                    Debug.LogFormat("secondTeam.name = {0}; secondTeam.avatar = {1}", teamData.name, Utils.IsNullOrEmpty(teamData.name) ? "default_emblem" : teamData.avatar);
                }
            }
        }

        /// <summary>
        /// Updates the statistics.
        /// </summary>
        private void OnUpdateStatistics(List<PlayerStatisticData> playersStatisticsDataList, BattleStatisticUpdateType battleStatisticType)
        {
            // In single mode the list from the event is used directly; only INIT clears the
            // existing items before refilling.
            if (isSingleBattle)
            {
                switch (battleStatisticType)
                {
                    case BattleStatisticUpdateType.INIT:
                        MainPlayerContext.Items.Clear();
                        MainPlayerContext.UpdateSingleItems(playersStatisticsDataList);
                        break;
                    case BattleStatisticUpdateType.UPDATE:
                        MainPlayerContext.UpdateSingleItems(playersStatisticsDataList);
                        break;
                    case BattleStatisticUpdateType.HIT:
                        MainPlayerContext.UpdateItemsSinglePlayerHit(playersStatisticsDataList);
                        break;
                    case BattleStatisticUpdateType.GAME_OVER:
                        MainPlayerContext.EndGameStatisticSingle(playersStatisticsDataList);
                        break;
                }
            }

            if (isTeamBattle)
            {
                // Team mode ignores the event's list and rebuilds each side from the statistic
                // model by member ids; a missing team passes a null member list.
                TeamData firstTeam = _battleModel.GetFirstTeamData();
                TeamData secondTeam = _battleModel.GetSecondTeamData();
                List<int> firstClanMembers = (firstTeam != null) ? firstTeam.members : null;
                List<int> secondClanMembers = (secondTeam != null) ? secondTeam.members : null;

                switch (battleStatisticType)
                {
                    // INIT is the only case that also sets clan names and emblems.
                    case BattleStatisticUpdateType.INIT:
                        MainPlayerContext.ItemsBlueClan.Clear();
                        MainPlayerContext.ItemsRedClan.Clear();
   
                        MainPlayerContext.UpdateBlueItems(_battleStatisticModel.GetMembersDataList(firstClanMembers));
                        MainPlayerContext.UpdateRedItems(_battleStatisticModel.GetMembersDataList(secondClanMembers));

                        UpdateClansInfo(firstTeam, true);
                        UpdateClansInfo(secondTeam, false);
                        break;
                    case BattleStatisticUpdateType.UPDATE:
                        MainPlayerContext.UpdateBlueItems(_battleStatisticModel.GetMembersDataList(firstClanMembers));
                        MainPlayerContext.UpdateRedItems(_battleStatisticModel.GetMembersDataList(secondClanMembers));
                        break;
                    case BattleStatisticUpdateType.HIT:
                        MainPlayerContext.UpdateItemsClanPlayerHit(_battleStatisticModel.GetMembersDataList(firstClanMembers), _battleStatisticModel.GetMembersDataList(secondClanMembers));
                        // The slider is the first team's share of all points: 30 of 120 gives
                        // 0.25. With no points yet it sits at 0.5, which also avoids dividing by
                        // zero.
                        if (_battleStatisticModel.GetAllPoints() > 0)
                        {
                            MainPlayerContext.SliderPointsClans = (float)_battleStatisticModel.GetTeamPoints(firstClanMembers) / _battleStatisticModel.GetAllPoints();
                        }
                        else
                        {
                            MainPlayerContext.SliderPointsClans = 0.5f; // default position
                        }
                        MainPlayerContext.PointsBlueClan = Utils.SweetMoney(_battleStatisticModel.GetTeamPoints(firstClanMembers));
                        MainPlayerContext.PointsRedClan = Utils.SweetMoney(_battleStatisticModel.GetTeamPoints(secondClanMembers));
                        break;
                    case BattleStatisticUpdateType.GAME_OVER:
                        MainPlayerContext.EndGameStatisticTeam(_battleStatisticModel.GetMembersDataList(firstClanMembers), _battleStatisticModel.GetMembersDataList(secondClanMembers));
                        break;
                }
            }

        }
    }
