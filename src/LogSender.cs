/*
 * Collects every Unity log message into one static buffer and writes it to a text file on request.
 * Start clears the buffer and subscribes to Application.logMessageReceived. Each message is then
 * added as a block with the log type, message, stack trace and a separator line. SaveLog dumps the
 * buffer to a timestamped file and empties it.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public class LogSender : MonoBehaviour
{
    private const int MAX_LOG_STACK = 5;
    private static List<StringBuilder> s_cBuilders = new List<StringBuilder>();
    private static StringBuilder s_cSaveBuilder = new StringBuilder();

    private List<string> m_lstErrorMessageList = new List<string>();

    private void Start()
    {
        // The buffers are static and outlive scene loads, so Start resets them.
        s_cBuilders.Clear();
        s_cSaveBuilder.Remove(0, s_cSaveBuilder.Length);
        // Each LogSender that starts adds its own handler, and each handler appends every message
        // to the shared buffer.
        Application.logMessageReceived += OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        s_cSaveBuilder.Append("【");
        s_cSaveBuilder.Append(type.ToString());
        s_cSaveBuilder.Append("】");
        s_cSaveBuilder.Append(" ");
        s_cSaveBuilder.AppendLine(condition);
        s_cSaveBuilder.AppendLine(stackTrace);
        s_cSaveBuilder.AppendLine("------------------------------------------------------------------");
    }

    public static void SendLog()
    {
    }

    /// <summary>
    /// ログのバックアップを保存
    /// </summary>
    public static void SaveLog()
    {
        var saveDir = "Z:\\SCRD\\GameLog";
        Directory.CreateDirectory(saveDir);
        // The file name is the current time to the second, so two saves within the same second
        // write to the same file and the later one overwrites the earlier.
        File.WriteAllText(string.Format("{0}\\{1}.txt", saveDir, System.DateTime.Now.ToString("yyyyMMdd_HHmmss")), s_cSaveBuilder.ToString());
        // The buffer is cleared only after a successful write; if writing throws, the collected
        // log is kept.
        s_cSaveBuilder.Remove(0, s_cSaveBuilder.Length);
    }
}
