using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Packs a batch of shots into one shotEvent request. SetParamRequest takes a list of ShootData and
/// turns each entry into an object holding spawn, b (from type), and the x, y and z of the
/// direction. It adds these, in list order, to an array under data. MakeRequest returns that
/// payload, and it is null until the first call with an argument.
/// </summary>
public class ShotEvent : IRequest
    {
        public ShotEvent(string parentRoom)
        {
            _parentRoom = parentRoom;
        }

        private string _parentRoom;

        private ISFSObject _roomSend;

        public string Name
        {
            get
            {
                return "shotEvent";
            }
        }

        public string ParentRoom
        {
            get
            {
                return _parentRoom;
            }
        }

        /// <summary>
        /// Формирует запрос к серверу 
        /// </summary>
        /// <returns>Возвращает запрос в виде ISFSObject</returns>
        public ISFSObject MakeRequest()
        {
            return _roomSend;
        }

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                // The cast throws if the first argument is not this list type. An empty list still
                // produces a payload, with an empty data array.
                List<ShootData> shootDataList = (List<ShootData>)param[0];
                Debug.Log("send ShotEventS to server data count = " + shootDataList.Count);
                var sfsDataArray = new SFSArray();
                foreach (var sd in shootDataList)
                {
                    // Logs once per shot, so large batches produce as many log lines.
                    Debug.LogFormat("Shoot targetspawn = {0} ; vector = {1}; type = {2}", sd.spawn, sd.direction, sd.type);
                    
                    ISFSObject shotData = SFSObject.NewInstance();
                
                    shotData.PutInt("spawn", sd.spawn);
                
                    // The shot type goes under the short key b, not type.
                    shotData.PutInt("b", sd.type);
                    
                    shotData.PutFloat("x", sd.direction.x);
                    shotData.PutFloat("y", sd.direction.y);
                    shotData.PutFloat("z", sd.direction.z);
                    sfsDataArray.AddSFSObject(shotData);
                }
                // Built only after the array is complete, so a cast failure inside the loop leaves
                // the previous payload in place.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutSFSArray("data", sfsDataArray);
            }
            else Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
            
        }
    }
