/*
 * Unity controller for a load test. It reads the bot count, shot timing range, shots per bot and a
 * group prefix from input fields. It creates one network prefab per bot and waits until every
 * prefab reports ready. Then it adds one configured StressTestBot every half second and connects
 * it. Errors, asserts and exceptions are written to a timestamped log file and shown in a short
 * on-screen list.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ContainerBotsObject
{
    public GameObject gameObject;
    public StressTestSFSX stSFSX;
}
public class StressTestManager : MonoBehaviour
{
    public InputField InputCountBots;
    public InputField InputMinTimetBots;
    public InputField InputMaxTimeBots;
    public InputField InputCountShootsBots;
    public InputField InputGroupBots;
    public GameObject prefabSfsx;
    public GameObject prefabLog;
    public Transform parentLog;
    
    private float minTimetBots;
    private float maxTimetBots;
    private int countBots;
    private int countInitPrefab;
    private string deviceUniqueIdentifier;
    private bool isClanMode;
    private bool isRankedMode;
    private List<StressTestBot> listBots = new List<StressTestBot>();
    private Queue<GameObject> botsSfsx = new Queue<GameObject>();
    public StreamWriter file;
    
    private string UnicIdBot(int indexBot)
    {
        // Bot ids combine the group prefix with the index, for example "G1" and 4 give "G1TSBot4".
        // The same id serves as the bot name and as the device id suffix.
        return InputGroupBots.text + "TSBot" + indexBot;
    }

    private float timeDelayShot()
    {
        // The float overload of Random.Range returns a value between min and max, both ends
        // included, so each bot gets its own wake-up time.
        return Random.Range(minTimetBots, maxTimetBots);
    }
    
    private void Start()
    {
        // The log file must exist before HandleLog is attached, because HandleLog writes straight
        // to it.
        CreateFolderAndFile();
        Application.logMessageReceived += HandleLog;     
        Application.logMessageReceived += AddTextLog;  
        deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
    }

    private void AddTextLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
        {
            // Keeps the on-screen list short by removing the oldest entry once more than ten are
            // shown. DestroyImmediate removes it at once, so childCount is already lower on the
            // next log.
            if (parentLog.childCount > 10)
            {
                DestroyImmediate(parentLog.GetChild(0).gameObject);
            }
            
            var TextLog = Instantiate(prefabLog, parentLog, false);
            var textComponent = TextLog.GetComponent<Text>();
            textComponent.color = Color.red;
            textComponent.text = $"\n{type}: {logString}\n";
            textComponent.text += $"\n{stackTrace}\n";
        }
    }
    
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
        {
            file.WriteLine("time = {0}", System.DateTime.Now);
            file.WriteLine("{0}: {1}", type, logString);
            file.WriteLine(stackTrace);
            file.WriteLine("----------------------------------------");
        }
    }

    
    public void CreateFolderAndFile()
    {
        System.DateTime theTime = System.DateTime.Now;
        // The folder path is relative and points one level above the working directory; the file
        // name is made from the current date and time with zero-padded parts.
        var nameDir = $"..\\Logs Stress-Client";
        var nameFile = string.Format("Logs {0:0000}{1:00}{2:00}_{3:00}{4:00}{5:00}", theTime.Year, theTime.Month, theTime.Day, theTime.Hour, theTime.Minute, theTime.Second);
        Debug.LogError(nameFile);
        
        if (!System.IO.Directory.Exists(nameDir))
        {
            System.IO.Directory.CreateDirectory(nameDir);
        }

        // Opened in append mode, so a second start in the same second writes to the same file.
        file = new System.IO.StreamWriter($"{nameDir}\\{nameFile}.txt", true); 
    }
    public void StartStressTest()
    {
        isClanMode = false;
        isRankedMode = false;
        // Parsing with the invariant culture makes "0.5" read the same on any system locale; input
        // that is not numeric throws here, before any bot is created.
        minTimetBots = float.Parse(InputMinTimetBots.text,CultureInfo.InvariantCulture);
        maxTimetBots = float.Parse(InputMaxTimeBots.text,CultureInfo.InvariantCulture);
        countBots = System.Convert.ToInt32(InputCountBots.text);
        if (countBots != 0)
        {
            AddListBots(countBots);
        }
        else
        {
            Debug.LogError("Недостаточно ботов для добавления");
        }
    }
    public void StartStressTestClan()
    {
        isClanMode = true;
        isRankedMode = false;
        minTimetBots = float.Parse(InputMinTimetBots.text,CultureInfo.InvariantCulture);
        maxTimetBots = float.Parse(InputMaxTimeBots.text,CultureInfo.InvariantCulture);
        countBots = System.Convert.ToInt32(InputCountBots.text);
        if (countBots != 0)
        {
            AddListBots(countBots);
        }
        else
        {
            Debug.LogError("Недостаточно ботов для добавления");
        }
    }
    
    public void StartStressTestRanked()
    {
        isClanMode = false;
        isRankedMode = true;
        minTimetBots = float.Parse(InputMinTimetBots.text,CultureInfo.InvariantCulture);
        maxTimetBots = float.Parse(InputMaxTimeBots.text,CultureInfo.InvariantCulture);
        countBots = System.Convert.ToInt32(InputCountBots.text);
        if (countBots != 0)
        {
            AddListBots(countBots);
        }
        else
        {
            Debug.LogError("Недостаточно ботов для добавления");
        }
    }

    /// <summary>
    /// Each prefab reports back through ActionImReady, and bots are created only after all of them
    /// have reported.
    /// </summary>
    private void AddListBots(int count)
    {
        countInitPrefab = 0;
        for (int i = 0; i < count; i++)
        {
            var obj = Instantiate(prefabSfsx);
            obj.GetComponent<StressTestSFSX>().ActionImReady += CheckReadyPrefabs;
            botsSfsx.Enqueue(obj);
        }
    }

    private void CheckReadyPrefabs()
    {
        countInitPrefab++;
         // countInitPrefab is reset on each start, so bots start once per run.
         if (countInitPrefab == countBots)
         {
             // The first bot is added after one second, then another every half second, to spread
             // out the connections.
             InvokeRepeating("AddBots", 1f, 0.5f);
         }
    }

    private void AddBots()
    {
        if (botsSfsx.Count > 0)
        {
            var obj = botsSfsx.Dequeue();
            listBots.Add(new StressTestBot());
            // The index is the bot's position in listBots, which keeps growing across runs, so
            // later runs carry on numbering where earlier runs stopped.
            var indexBot = listBots.Count - 1;
            listBots[indexBot].indexBot = indexBot;
            listBots[indexBot].UnicName = UnicIdBot(indexBot);
            listBots[indexBot].SetDevidBot(deviceUniqueIdentifier, UnicIdBot(indexBot));
            listBots[indexBot].SetTimeWakeUp(timeDelayShot());
            // Ranked mode takes precedence over clan mode; with neither set, bots play deathmatch.
            var mode = isRankedMode ? BattleType.ratingmatch : isClanMode ? BattleType.squadmatch : BattleType.deathmatch;
            listBots[indexBot].SetModeBattle(mode);
            listBots[indexBot].SetCountShoots(int.Parse(InputCountShootsBots.text));
            // The bot needs its network component before Connect, which passes settings to it and
            // starts the connection.
            listBots[indexBot].InitSfsxManager(obj);
            listBots[indexBot].Connect();
            
        }
        else
        {
            // Logged as an error on purpose so that it appears in both the on-screen list and the
            // log file.
            Debug.LogError("Not error. Message: All Bots Added".ToUpper());
            CancelInvoke();
        }
    }
    private void OnDestroy()
    {
        // The log handlers are detached before the file closes, so no late log writes to a closed
        // writer.
        Application.logMessageReceived -= HandleLog;
        Application.logMessageReceived -= AddTextLog;
        file.Close();
        foreach (var bot in listBots)
        {
            bot.UnregisterEvent();
        }
    }
}
