/*
 * Runs a load test from Unity UI input fields. StartTest reads the fields and creates that many
 * bot clients. Each bot gets a one-shot timer that calls its battle-room handler after a random
 * delay, and FixedUpdate advances every bot on each physics step. Every Unity log message is
 * written to a timestamped file and to a list trimmed to 50 entries, which is copied into the
 * scene context's log panel. Start must run first, since it creates the list, the file and the
 * context that later calls use.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;
using LogType = UnityEngine.LogType;
using System.IO;

public class StressManager : MonoBehaviour
{
    public InputField countBots;

    public Text panelText;

    public InputField speedShot;

    public InputField numberChooseLevel;

    public InputField minDelayStart;

    public InputField maxDelayStart;

    public List<StressTestClient> STClient;

    public Canvas CanvasGUI;

    /// <summary>
    /// Taken in Start from the canvas ContextHolder; HandleLog writes its LogPanel on every log
    /// message.
    /// </summary>
    private StressTestSceneContext MainContext;

    private Timer startBattleTimer;

    public List<string> logList;

    public StreamWriter file;

    private void Start()
    {
        ContextHolder contextHolder = CanvasGUI.GetComponent<ContextHolder>();
        if (contextHolder != null)
        {
            MainContext = (StressTestSceneContext)contextHolder.Context;
            if (MainContext == null)
            {
                Debug.LogError("Main context gui not found in " + CanvasGUI.name);
            }
        }
        else
        {
            Debug.LogError("ContextHolder not found in " + CanvasGUI.name);
        }

        STClient = new List<StressTestClient>();
        logList = new List<string>();
        CreateFolderAndFile();
        // Subscribed once the log file exists, as HandleLog writes every message to it.
        Application.logMessageReceived += HandleLog;
    }

    public void StartTest()
    {
        // These checks only log an error and do not stop the method, so the conversions below
        // still run on whatever text is present.
        EmptyField(countBots);
        EmptyField(numberChooseLevel);
        EmptyField(speedShot);
        EmptyField(minDelayStart);
        EmptyField(maxDelayStart);

        int numberLevel = Convert.ToInt32(numberChooseLevel.text);
        int numberBots = Convert.ToInt32(countBots.text);
        int timeAnswerAction = Convert.ToInt32(speedShot.text);
        int minDelay = Convert.ToInt32(minDelayStart.text);
        int maxDelay = Convert.ToInt32(maxDelayStart.text);
        int randomStart = 0;

        for (int i = 0; i < numberBots; i++)
        {
            StressTestClient _STClient = new StressTestClient();
            // The random pick is stored back into numberLevel, so every bot in this run gets the
            // same level. Random.Range with ints excludes the maximum, so the pick is 1 or 2.
            if (numberLevel == 0)
                numberLevel = UnityEngine.Random.Range(1, 3);
            _STClient.ChooseLevel(numberLevel);
            _STClient.timeAnswerStartAction = timeAnswerAction;
            // With valid bounds such as 3000 and 5000, the delay is 3000 to 4999 ms. When min
            // equals max, that value is used.
            if (minDelay <= maxDelay && minDelay > 0 && maxDelay > 0)
                randomStart = UnityEngine.Random.Range(minDelay, maxDelay);
            else
            {
                Debug.LogError("Incorrect values. Negative values or minimum greater than maximum \nThe start delay is set in the values from 3000 to 5000 msec");
                randomStart = UnityEngine.Random.Range(3000, 5000);
            }
            startBattleTimer = new Timer(randomStart);
            startBattleTimer.Elapsed += _STClient.timerCreateBattleRoom;
            // AutoReset false makes each timer fire once. System.Timers.Timer raises Elapsed on a
            // thread-pool thread, not Unity's main thread.
            startBattleTimer.AutoReset = false;
            startBattleTimer.Start();
            STClient.Add(_STClient);
        }
    }

    private void FixedUpdate()
    {
        if (STClient != null)
        {
            foreach (StressTestClient itemBot in STClient)
            {
                itemBot.MonoFixedUpdate();
            }
        }
    }

    private void OnDestroy()
    {
        if (STClient != null)
        {
            foreach (StressTestClient itemBot in STClient)
            {
                startBattleTimer.Stop();
                startBattleTimer.Close();
                startBattleTimer.Dispose();
                itemBot.Disconnect();
            }
            STClient.Clear();
        }
        Application.logMessageReceived -= HandleLog;
        file.Close();
    }

    public void StopBot()
    {
        if (STClient != null)
        {
            foreach (StressTestClient itemBot in STClient)
            {
                itemBot.Disconnect();
            }
            STClient.Clear();
        }
    }

    public void OnlyOne()
    {
        if (STClient.Count > 0)
        {
            // Walking from the end keeps RemoveAt from shifting entries not yet visited. Stopping
            // at i > 0 keeps index 0, so with 4 bots, indices 3, 2 and 1 are removed.
            for (int i = STClient.Count - 1; i > 0; i--)
            {
                STClient[i].Disconnect();
                STClient.RemoveAt(i);
            }
            Debug.LogFormat("Оставляю бота: ID_{0}", STClient[0].PlayerID);
        }
        else
        {
            Debug.LogError("List of bots is empty");
        }
    }

    public void UpdateLogPanel()
    {
        int maxLog = 50;
        int countLog = 0;
        // Drops the oldest entries from the front. With 53 entries, countLog is 3 and entries 0 to
        // 2 go.
        if (logList.Count > maxLog)
        {
            countLog = logList.Count - maxLog;
            logList.RemoveRange(0, countLog);
        }
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            // Errors and exceptions get a framed block with the stack trace. Other types get a
            // single line without it.
            logList.Add(string.Format("\n\n--------------Error--------------\n \n{0}: {1}\n \n{2} \n------------Error End------------\n\n", type, logString, stackTrace));
            file.WriteLine("--------------Error--------------");
            file.WriteLine("{0}: {1}", type, logString);
            file.WriteLine(stackTrace);
            file.WriteLine("------------Error End------------");
        }
        else
        {
            logList.Add("\n" + type + ": " + logString + "\n");
            file.WriteLine("\n{0}: {1}\n", type, logString);
        }
        
        UpdateLogPanel();
        // The panel is rebuilt from the trimmed list each time, so it shows at most the 50 newest
        // entries.
        MainContext.LogPanel = string.Empty;
        foreach (var item in logList)
        {
            MainContext.LogPanel += item;
        }
    }

    public void CreateFolderAndFile()
    {
        DateTime DT = DateTime.Now;
        string path = "..\\Logs Stress-Client";
        // The name is year, month, day, then hour, minute, second, zero-padded to four and two
        // digits. Files made in different seconds therefore get different names.
        string nameFile = string.Format("Logs {0:0000}{1:00}{2:00}_{3:00}{4:00}{5:00}", DT.Year, DT.Month, DT.Day, DT.Hour, DT.Minute, DT.Second);
        Debug.Log(nameFile);
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // The path is relative to the working directory. With append true, a file of the same name
        // is extended instead of overwritten.
        file = new StreamWriter(path + "\\" + nameFile + ".txt", true);
    }

    public void EmptyField(InputField field)
    {
        // Only logs, so the error also reaches HandleLog and the log file.
        if (field.text == string.Empty)
            Debug.LogErrorFormat("Field {0} is not filled", field.name);
    }
}
