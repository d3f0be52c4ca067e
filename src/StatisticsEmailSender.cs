/*
 * Joins the CSV text of both stored statistics sets with a newline, logs it, and opens a mailto
 * link with the text as the body.
 */
using UnityEngine;

public class StatisticsEmailSender : MonoBehaviour {
    public void SendEmail() {
        string bodyAll = StatisticData2.Stringgify(StatisticData2.LoadStats(StatisticsCollector.StatKeys.AslAllStats.ToString()));
        bodyAll += "\n";
        // An empty or missing key still yields the CSV of an empty set rather than nothing.
        bodyAll += StatisticData2.Stringgify(StatisticData2.LoadStats(StatisticsCollector.StatKeys.Asl5Stats.ToString()));
        Debug.Log(bodyAll);

        string email = "stats@studio.example";
        string subject = MyEscapeURL("ASL Data Dump");
        string body = MyEscapeURL(bodyAll);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as "+", which a mailto body does not read as a space, so each
        // one becomes %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

}
