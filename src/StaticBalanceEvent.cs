/*
 * Collects the static game balance sent in a staticBalance message. It pulls each named array out
 * of the params as JSON text, keeps "settings" as an SFSObject, deserializes the whole params into
 * RoomLobbyBalanceDataDeserialize, and combines them all into one RoomLobbyBalanceData for
 * subscribers. Several sections are logged as they are read. A failure reading any section aborts
 * the whole message through the catch, so ResponseSuccess either gets one fully built balance or
 * is not called.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class StaticBalanceEvent : IResponse
{
    /// <summary>
    /// Declared as an event, unlike the other handlers' plain delegate fields, so outside code can
    /// only add or remove handlers; the no-op initializer keeps the call from failing when there
    /// are no subscribers.
    /// </summary>
    public event Action<RoomLobbyBalanceData> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private RoomLobbyBalanceData staticBalance;

    public string Name { get { return "staticBalance"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            var roomsData = responseParams.GetSFSArray("rooms").ToJson();
            var armoryData = responseParams.GetSFSArray("armory").ToJson();
            var armoryUpgradesData = responseParams.GetSFSArray("armoryUpgrades").ToJson();
            var weaponData = responseParams.GetSFSArray("weapon").ToJson();
            var weaponUpgradesData = responseParams.GetSFSArray("weaponUpgrades").ToJson();
            var ranksData = responseParams.GetSFSArray("ranks").ToJson();
            var inappsData = responseParams.GetSFSArray("inapps").ToJson();
            Debug.Log("inapps Json = " + responseParams.GetSFSArray("inapps").ToJson());
            var vipsData = responseParams.GetSFSArray("vips").ToJson();
            Debug.Log("vips Json = " + responseParams.GetSFSArray("vips").ToJson());
            // Settings stay an ISFSObject instead of JSON text, so RoomLobbyBalanceData receives
            // them in SFS form.
            var settingsData = responseParams.GetSFSObject("settings");
            var armoryCamouflagesData = responseParams.GetSFSArray("armoryCamouflages").ToJson();
            var weaponCamouflagesData = responseParams.GetSFSArray("weaponCamouflages").ToJson();
            var awards = responseParams.GetSFSArray("awards").ToJson();
            var stringOffers = responseParams.GetSFSArray("offers").ToJson();
            Debug.Log("stringOffers = " + stringOffers);
            var ratings = responseParams.GetSFSArray("ratings").ToJson();
            Debug.Log("ratings json = " + ratings);
            var avatars = responseParams.GetSFSArray("avatars").ToJson();
            Debug.Log("avatars json = " + avatars);
            var emblems = responseParams.GetSFSArray("emblems").ToJson();
            Debug.Log("emblems json = " + emblems);
            var tournaments = responseParams.GetSFSArray("tournaments").ToJson();
            Debug.LogFormat("tournaments json: {0}", tournaments);
            var leagues = responseParams.GetSFSArray("leagues").ToJson();
            Debug.LogFormat("leagues json: {0}", leagues);
            var subleagues = responseParams.GetSFSArray("subleagues").ToJson();
            Debug.LogFormat("subLeagues json: {0}", subleagues);
            var dailyVisitRewardsData = responseParams.GetSFSArray("dailyVisitAwards").ToJson();
            Debug.LogFormat("dailyVisitAwards json: {0}", dailyVisitRewardsData);
            var outfits = responseParams.GetSFSArray("outfits").ToJson();
            Debug.LogFormat("outfits json: {0}", outfits);
            var achievements = responseParams.GetSFSArray("achievements").ToJson();
            Debug.Log("achievements Json = " + achievements);
            var dailyQuests = responseParams.GetSFSArray("dailyQuests").ToJson();
            Debug.Log("dailyQuests Json = " + dailyQuests);
            // Besides the per-section strings, the entire params object is also deserialized, so
            // top-level fields reach RoomLobbyBalanceData through balanceData.
            var balanceData = JsonConvert.DeserializeObject<RoomLobbyBalanceDataDeserialize>(responseParams.ToJson());
            // Arguments are positional and many share the string type, so their order must match
            // the RoomLobbyBalanceData constructor exactly; a swap would still compile but put
            // data in the wrong section.
            staticBalance = new RoomLobbyBalanceData(balanceData, roomsData, armoryData, armoryUpgradesData,
                weaponData,
                weaponUpgradesData, ranksData, inappsData, vipsData, settingsData, armoryCamouflagesData,
                weaponCamouflagesData,
                awards,
                stringOffers, ratings, avatars, emblems, tournaments, leagues, subleagues, dailyVisitRewardsData, outfits, achievements, dailyQuests);
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(staticBalance);
    }

    public bool CheckData()
    {
        return true;
    }
}
