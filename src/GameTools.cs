/*
 * Runs a Python script on the Excel config workbook, with an output folder under Resources,
 * blocking until it exits and logging its standard output.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 游戏开发工具
/// </summary>
public class GameTools : MonoBehaviour
{   
    public void BtnConvertClicked()
    {
        ProcessStartInfo psi = new ProcessStartInfo();

        psi.FileName = "/usr/bin/python";
        Debug.Log("psi.FileName: " + psi.FileName);

        psi.UseShellExecute = false;
        psi.RedirectStandardOutput = true;

        psi.Arguments = QuoteArgument(Application.dataPath + "/GameTools/Python/load_info.py") + " " + QuoteArgument(Application.dataPath + "/GameTools/Excel/GameConfigs.xlsx") + " " + QuoteArgument(Application.dataPath+"/Resources/GameConfigs/");
        Debug.Log(psi.Arguments);
        using var process = Process.Start(psi);
        // Output is read to the end before waiting, so a full pipe cannot stall the child.
        string strRst = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        Debug.Log("command output " + strRst);


    }

    private static string QuoteArgument(string value)
    {
        // Null becomes an empty quoted argument; embedded quotes get backslash escapes.
        return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
    }
}
