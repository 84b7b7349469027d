/**
Proxy for calling SkyVuNetwork service URLs.
*/

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using SkyVu.Common;
using SkyVuEngine.Core.Crypto;
using SkyVuEngine.Core.Compress;
using SkyVuEngine.SkyVuNetwork.Client;
using SkyVuEngine.SkyVuNetwork.Client.Entities;
using SkyVuEngine.SkyVuNetwork.Client.Managers;


public class SkyVuNetworkProxy : MonoBehaviour, ISkyVuNetworkProxy
{
    /// <summary>
    /// The name joined to DATA_URL to form the compiled game data address.
    /// </summary>
    private const string FILE_NAME = "compiledgamedata";
    /// <summary>
    /// Read once when the class is first used; the SKYVU_DATA_URL environment variable overrides
    /// the fallback. It is joined to FILE_NAME with no separator, so a value set there needs its
    /// own trailing slash.
    /// </summary>
    private static readonly string DATA_URL = Environment.GetEnvironmentVariable("SKYVU_DATA_URL") ?? "https://gamedata.example/datadev/";

    #region Singleton
    private static SkyVuNetworkProxy _instance = null;
    #endregion

    private ServiceLookup _serviceLookup;
    /// <summary>
    /// One encryptor shared by every request and response in this class, so all the encrypt and
    /// decrypt steps below use the same StandardEncryption object.
    /// </summary>
    private StandardEncryption _standardEncryption = new StandardEncryption();

    #region Properties
    /// <summary>
    /// Read from SKYVU_SERVICE_URL on each access, with a fallback; only Awake reads it, so
    /// changing the variable later does not affect the ServiceLookup already built.
    /// </summary>
    private string SERVICE_URL
    {
        get
        {
            return Environment.GetEnvironmentVariable("SKYVU_SERVICE_URL") ?? "https://service.example";
        }
    }

    /// <summary>
    /// When no proxy exists, builds a new GameObject and adds this component; Unity runs Awake
    /// inside AddComponent, which already sets _instance and the service lookup, and the object is
    /// then kept across scene loads.
    /// </summary>
    public static SkyVuNetworkProxy Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject go = new GameObject("SkyVuNetworkProxy");
                _instance = go.AddComponent<SkyVuNetworkProxy>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }
    #endregion

    #region MonoBehavior methods
    /// <summary>
    /// Any proxy that wakes replaces the stored instance, including one placed in a scene. Every
    /// service call needs _serviceLookup, so no call may be made on a proxy before its Awake has
    /// run.
    /// </summary>
    public void Awake()
    {
        _instance = this;
        _serviceLookup = new ServiceLookup(SERVICE_URL);
    }
    #endregion

    /// <summary>
    /// Both entity helpers only hand JSON parsing to the ServiceLookup built in Awake.
    /// </summary>
    public T GetEntity<T>(string json) where T : BaseEntity, new()
    {
        return _serviceLookup.GetEntity<T>(json);
    }

    public List<T> GetEntities<T>(string json) where T : BaseEntity, new()
    {
        return _serviceLookup.GetEntities<T>(json);
    }

    #region Service Methods
    /// <summary>
    /// Only GET services can be called without an entity. For a POST service no request is sent;
    /// the failure callback gets a message, and if it is null nothing is reported at all.
    /// </summary>
    public void CallService(SkyVu.Common.Enums.Services service, Action<string> successCallback, Action<string> failureCallback)
    {
        ServiceRequest serviceRequest = _serviceLookup.GetServiceUrl(service);
        if(serviceRequest.IsGetMethod)
        {
            StartCoroutine(_CallGetService(serviceRequest, successCallback, failureCallback));
        }
        else
        {
            if(failureCallback != null)
            {
                failureCallback("All post methods require an entity.");
            }
        }
    }

    /// <summary>
    /// A GET service with a null entity is requested at its plain URI, and one with an entity gets
    /// the encrypted, serialized entity appended to the URI. A POST service always serializes the
    /// entity, so a null entity there throws NullReferenceException before any request starts.
    /// </summary>
    public void CallService<T>(SkyVu.Common.Enums.Services service, T entity, Action<string> successCallback, Action<string> failureCallback) where T : BaseEntity
    {
        ServiceRequest serviceRequest = _serviceLookup.GetServiceUrl(service);
        if(serviceRequest.IsGetMethod)
        {
            if(entity == null)
            {
                StartCoroutine(_CallGetService(serviceRequest, successCallback, failureCallback));
            }
            else
            {
                StartCoroutine(_CallGetService(serviceRequest, entity.Serialize(), successCallback, failureCallback));
            }
        }
        else
        {
            StartCoroutine(_CallPostService(serviceRequest, entity.Serialize(), successCallback, failureCallback));
        }
    }

    /// <summary>
    /// Runs the download as a coroutine on this component, so it stops if this GameObject is
    /// destroyed.
    /// </summary>
    public void GetCompiledGameData(Action<CompiledGameDataEntity> success, Action failure)
    {
        StartCoroutine(_GetCompiledGameData(success, failure));
    }
    #endregion

    #region Private Service Proxy Methods
    /// <summary>
    /// Encrypts the JSON and posts it as form field Data with Version set to 1. A transport error
    /// goes only to failureCallback and ends the coroutine, with no default logging when the
    /// callback is null.
    /// </summary>
    private IEnumerator _CallPostService(ServiceRequest serviceRequest, string json, Action<string> successCallback, Action<string> failureCallback)
    {
        string result = string.Empty;

        json = _standardEncryption.Encrypt(json);
        Debug.Log(json);

        WWWForm form = new WWWForm();
        form.AddField("Data", json);
        form.AddField("Version", "1");

        WWW www = new WWW(serviceRequest.URI, form);
        yield return www;

        if(www.error != null)
        {
            if(failureCallback != null)
            {
                failureCallback(www.error);
            }

            yield break;
        }
        
        // Decryption runs only when the body is not the text null and Parsers.ParseInt returns
        // null for it; other bodies reach CheckResultForErrors unchanged, and bodies to be
        // decrypted lose their quotes and backslashes first.
        if (www.text.Length > 0 && www.error == null)
        {
            result = www.text;
            if (result != null && result != "null" && Parsers.ParseInt(result) == null)
            {
                result = result.Replace("\"", string.Empty);
                result = result.Replace("\\", string.Empty);
                result = _standardEncryption.Decrypt(result);
            }

            CheckResultForErrors(result, successCallback, failureCallback);
        }
        else if(www.error != null)
        {
            if(failureCallback != null)
            {
                failureCallback(www.error);
            }
            else
            {
                defaultFailure(www.error);
            }
        }
        else
        {
            // An empty body with no error is reported as Empty string returned, through
            // defaultFailure when no failure callback is given.
            if(failureCallback != null)
            {
                failureCallback("Empty string returned");
            }
            else
            {
                defaultFailure("Empty string returned");
            }
        }
    }

    /// <summary>
    /// Unlike the overload that sends data, this one never decrypts: the body only loses its quotes
    /// and backslashes before CheckResultForErrors.
    /// </summary>
    private IEnumerator _CallGetService(ServiceRequest serviceRequest, Action<string> successCallback, Action<string> failureCallback)
    {
        string result = string.Empty;
		
        WWW www = new WWW(serviceRequest.URI);
        yield return www;

        if(www.error != null)
        {
            if(failureCallback != null)
            {
                failureCallback(www.error);
            }

            yield break;
        }

        if (www.text.Length > 0 && www.error == null)
        {
            result = www.text.Replace("\"", string.Empty);
            result = result.Replace("\\", string.Empty);

            CheckResultForErrors(result, successCallback, failureCallback);
        }
        else if(www.error != null)
        {
            if(failureCallback != null)
            {
                failureCallback(www.error);
            }
            else
            {
                defaultFailure(www.error);
            }
        }
        else
        {
            if(failureCallback != null)
            {
                failureCallback("Empty string returned");
            }
            else
            {
                defaultFailure("Empty string returned");
            }
        }
    }

    /// <summary>
    /// Sends the data in the URL itself rather than in a body. A null json requests the plain URI
    /// and leaves log empty, so a later warning names no address.
    /// </summary>
    private IEnumerator _CallGetService(ServiceRequest serviceRequest, string json, Action<string> successCallback, Action<string> failureCallback)
    {
        string result = string.Empty;

        WWW www = null;
        string log = string.Empty;
        if(json == null)
        {
            www = new WWW(serviceRequest.URI);
        }
        else
        {
            // The encrypted text is appended straight to the URI, where + and / could be read as a
            // space and a path separator, so they are swapped first: ab+c/d becomes ab_c!d.
            json = _standardEncryption.Encrypt(json);

            // replace + with _ and / with !
            json = json.Replace("+", "_");
            json = json.Replace("/", "!");
            
            www = new WWW(serviceRequest.URI + json);
            log = serviceRequest.URI + json;
        }

        yield return www;

        if (www.error != null)
        {
            Debug.LogWarning(www.error + " from " + log);
            if (failureCallback != null)
            {
                failureCallback(www.error);
            }

            yield break;
        }
        
        // A body that is exactly null is neither decrypted nor checked: the success callback
        // receives the literal string null. Any other non-empty body is unquoted and decrypted
        // before the check.
        if(www.error == null && www.text.Length > 0 && www.text != "null")
        {
            result = www.text.Replace("\"", string.Empty);
            result = result.Replace("\\", string.Empty);

            result = _standardEncryption.Decrypt(result);

            CheckResultForErrors(result, successCallback, failureCallback);
        }
        else if(www.text == "null")
        {
            result = www.text;

            // Call back with null
            if(successCallback != null)
            {
                successCallback(result);
            }
            else
            {
                defaultSuccess(result);
            }
        }
        else if(www.error != null)
        {
            if(failureCallback != null)
            {
                failureCallback(www.error);
            }
            else
            {
                defaultFailure(www.error);
            }
        }
        else
        {
            if(failureCallback != null)
            {
                failureCallback("Empty string returned");
            }
            else
            {
                defaultFailure("Empty string returned");
            }
        }
    }

    /// <summary>
    /// Routes a response to one callback. A whole integer is an error code when negative and a
    /// result otherwise: -2 goes to failure as -2, while 0 or 5 go to success. Other text
    /// containing a slash goes straight to success without being parsed. The rest is tried as an
    /// ErrorEntity; a negative ErrorCode sends just that code as a string to failure, and text that
    /// parses with a non-negative code, or does not parse at all, goes to success unchanged. A null
    /// callback falls back to the default logger.
    /// </summary>
    private void CheckResultForErrors(string result, Action<string> successCallback, Action<string> failureCallback)
    {
        int errorCode;
        if(int.TryParse(result, out errorCode))
        {
            if(errorCode < 0)
            {
                if(failureCallback != null)
                {
                    failureCallback(result);
                }
                else
                {
                    defaultFailure(result);
                }
            }
            else
            {
                if(successCallback != null)
                {
                    successCallback(result);
                }
                else
                {
                    defaultSuccess(result);
                }
            }
        }
        else
        {
            if(!string.IsNullOrEmpty(result) && result.Contains("/"))
            {
                if (successCallback != null)
                {
                    successCallback(result);
                }
                else
                {
                    defaultSuccess(result);
                }

                return;
            }

            ErrorEntity entity = new ErrorEntity();
            if(entity.Populate(result))
            {
                if(entity.ErrorCode < 0)
                {
                    if(failureCallback != null)
                    {
                        failureCallback(entity.ErrorCode.ToString());
                    }
                    else
                    {
                        defaultFailure(entity.ErrorCode.ToString());
                    }
                }
                else
                {
                    if(successCallback != null)
                    {
                        successCallback(result);
                    }
                    else
                    {
                        defaultSuccess(result);
                    }
                }
            }
            else
            {
                if(successCallback != null)
                {
                    successCallback(result);
                }
                else
                {
                    defaultSuccess(result);
                }
            }
        }
    }

    /// <summary>
    /// Downloads the compiled data file, decompresses it with LZMA, decodes it as UTF-8, decrypts
    /// it and populates a CompiledGameDataEntity. The failure callback takes no argument, so the
    /// cause appears only in the log.
    /// </summary>
    private IEnumerator _GetCompiledGameData(Action<CompiledGameDataEntity> success, Action failure)
    {
        string url = DATA_URL + FILE_NAME;
        WWW www = new WWW(url);
        yield return www;

        if(!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Failed to get compiled game data: " + www.error);

            if (failure != null)
            {
                failure();
            }

            yield break;
        }
        
        // Decompression, decoding, decryption and population can all throw, and any exception ends
        // in failure. The success callback also runs inside this try, so an exception it throws is
        // logged here and failure is then called after success.
        try
        {
            using (MemoryStream inStream = new MemoryStream(www.bytes))
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    Compression.DecompressFileLZMA(inStream, outStream);
                    // GetBuffer returns the whole backing array, which can be longer than the data
                    // written, so only the first Length bytes are decoded.
                    string json = System.Text.Encoding.UTF8.GetString(outStream.GetBuffer(), 0, (int)outStream.Length);

                    if (!string.IsNullOrEmpty(json))
                    {
                        CompiledGameDataEntity entity = new CompiledGameDataEntity();
                        if (entity.Populate(_standardEncryption.Decrypt(json)))
                        {
                            if (success != null)
                            {
                                success(entity);
                            }
                        }
                        else
                        {
                            if (failure != null)
                            {
                                failure();
                            }
                        }
                    }
                    else
                    {
                        if (failure != null)
                        {
                            failure();
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to read compiled game data: " + e.Message);

            if (failure != null)
            {
                failure();
            }
        }
    }

    /// <summary>
    /// Used when no success callback was given; it logs at error level because the result is
    /// otherwise dropped.
    /// </summary>
    private void defaultSuccess(string json)
    {
        Debug.LogError("No success callback defined for json string: " + json);
    }

    /// <summary>
    /// Numeric failures, such as the negative codes from CheckResultForErrors, are logged as their
    /// ErrorCodes enum name, and a code with no matching name logs as the plain number. Other text
    /// is logged as a message.
    /// </summary>
    private void defaultFailure(string fail)
    {
        int errorCode;
        if(int.TryParse(fail, out errorCode))
        {
            Debug.LogError((SkyVu.Common.Enums.ErrorCodes)errorCode);
        }
        else
        {
            Debug.LogError("Default failure with message: " + fail);
        }
    }
    #endregion
}
