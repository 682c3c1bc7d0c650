/*
 * Talks to the lab platform's HTTP API. OnLogin posts the user name and password as a JSON body
 * and keeps the parsed reply in the static resultData. The parameterless StartExperiment then
 * reads the user id from that reply, starts an experiment record and saves the returned text as
 * the runtime recordId. ExpStep sends one scored step for a record. Login sends its data as a JSON
 * body to loginUrl, while the other calls post with no body and carry their fields in a query
 * string built by DictionaryToString. OnLogin has to finish before StartExperiment, since the user
 * id comes from resultData.
 */
using UnityEngine.Networking;
using System.Text;
using HotFix;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;//需要引用命名空间
using Cysharp.Threading.Tasks;
using DltFramework;

public class CloudPlatform
{
    // 用户登录地址
    public static string loginUrl = "https://api.lab-platform.example/lab-server/app/sys/login"; 
    //开始实验的连接地址
    public static string experimentUrl = "https://api.lab-platform.example/lab-server/server/start.do";
    //提交实验步骤的接口地址
    public static string expStepUrl = "https://api.lab-platform.example/lab-server/onlineexp/expStep.do";
    //记录上次的请求结果
    public static ResultData resultData;

    //发送网络请求获取结果
    public static async UniTask<string> SendRequest(string requestJsonData)
    {
        using UnityWebRequest www = new UnityWebRequest();
        www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(requestJsonData));
        //注意这里不能使用GET，必须是POST或这PUT方式
        www.method = "POST";
        // This overload always targets loginUrl, so it serves only the login call, and the reply
        // text is returned unparsed.
        www.url = loginUrl;
        //将 downloadHandler 设置为新的 DownloadHandlerBuffer 的实例
        www.downloadHandler = new DownloadHandlerBuffer();
        await www.SendWebRequest();
        return www.downloadHandler.text;
    }

    //用户登录获取试课账号
    public static async UniTask<ResultData> OnLogin(string userName, string password)
    {
       
        LoginData loginData = new LoginData();
        loginData.userName = userName;
        loginData.password = password;
        string requestJsonData = JsonUtil.ToJson(loginData);
        string stringData = await SendRequest(requestJsonData);
        // Each login replaces the shared resultData that the parameterless StartExperiment reads
        // the user id from.
        resultData = JsonUtil.FromJson<ResultData>(stringData);
        return resultData;

    }

    /// <summary>
    /// 用户请求实验流程记录步骤
    /// </summary>
    /// <returns></returns>
    public static async UniTask StartExperiment()
    {
        RuntimeDataFrameComponent runtimeDataFrame = RuntimeDataFrameComponent.Instance;

        //开始实验
        string requestResultData = await CloudPlatform.StartExperiment("1646", resultData.result.userInfo.id);
        runtimeDataFrame.recordId = requestResultData;
    }

    /// <summary>
    /// 发送网络请求获取结果
    /// </summary>
    /// <param name="url">请求的网址</param>
    /// <param name="requestData">请求参数</param>
    /// <returns></returns>
    public static async UniTask<string> SendRequest(string url, Dictionary<string, string> requestData)
    {

        using UnityWebRequest www = new UnityWebRequest();
        www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        //注意这里不能使用GET，必须是POST或这PUT方式
        www.method = "POST";
        // Parameters go only in the URL. No upload handler is set, so this POST has no body even
        // though it carries a JSON content type.
        www.url = url + DictionaryToString(requestData);
        UnityEngine.Debug.Log(url);
        //将 downloadHandler 设置为新的 DownloadHandlerBuffer 的实例
        www.downloadHandler = new DownloadHandlerBuffer();
        await www.SendWebRequest();

        return www.downloadHandler.text;
    }

    /// <summary>
    /// 用户开始实验流程记录步骤
    /// </summary>
    /// <returns></returns>
    public static async UniTask<string> StartExperiment(string itemID, string userId)
    {
        Dictionary<string, string> requestData = new Dictionary<string, string>();
        requestData.Add("itemID", itemID);
        requestData.Add("subID", "0");
        requestData.Add("userAutoid", userId);
        requestData.Add("key", "YOUR_PLATFORM_KEY");
        return await SendRequest(experimentUrl, requestData);


    }

    /// <summary>
    /// 用户提交实验步骤记录
    /// </summary>
    /// <returns></returns>
    public static async UniTask<string> ExpStep(string recordId, string stepNum, string stepScore, string stepDesc, string totalScore)
    {
        Dictionary<string, string> requestData = new Dictionary<string, string>();

        requestData.Add("recordid", recordId);
        requestData.Add("stepnum", stepNum);
        requestData.Add("stepscore", stepScore);
        requestData.Add("stepdesc", stepDesc);
        requestData.Add("totalScore", totalScore);
        // mode and type are the same for every step, so only the five caller values vary between
        // calls.
        requestData.Add("mode", "3");
        requestData.Add("type", "study");
 
        return await SendRequest(expStepUrl, requestData);


    }

    //将字典数据转换为字符串
    private static string DictionaryToString(Dictionary<string, string> parameter)
    {
        // Builds the query string: the first pair gets '?' and later ones '&'. For example,
        // {recordid: "12", stepdesc: "a b"} gives "?recordid=12&stepdesc=a%20b". An empty
        // dictionary gives an empty string, which leaves the URL unchanged, and a null value
        // becomes an empty one.
        string str = string.Empty;
        foreach (KeyValuePair<string, string> result in parameter)
        {
            if (string.Empty == str)
            {
                str = string.Concat(str, "?");
            }
            else
            {
                str = string.Concat(str, "&");
            }
            // Keys and values are URL-encoded, so spaces, '&', '=' or '#' in stepDesc stay in its value.
            str = string.Concat(str, Uri.EscapeDataString(result.Key), "=", Uri.EscapeDataString(result.Value ?? string.Empty));
        }

        return Regex.Unescape(str);
       
    }

}
