/*
 * Sends HTTP requests to the serialized base address plus a path and hands the response body text
 * to a callback; POST sends the body as JSON, and GET sends none. Awake stores the object in the
 * static instance field, so callers can reach it once it has awoken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class APIManager : MonoBehaviour
{
    public static APIManager instance;
    public string JWTToken;
    [SerializeField] string baseURL;

    void Awake()
    {
        instance = this;
    }

    public void CALL(string path, CRUD method, string body, Dictionary<string, string> headers, Action<string> response)
    {
        StartCoroutine(Send(path, method, body, headers, response));
    }

    IEnumerator Send(string path, CRUD method, string body, Dictionary<string, string> headers, Action<string> response)
    {
        using (UnityWebRequest request = method == CRUD.POST
            ? UnityWebRequest.Post(baseURL + path, body, "application/json")
            : UnityWebRequest.Get(baseURL + path))
        {
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }
            yield return request.SendWebRequest();
            Debug.Log(method + " " + path + ": " + request.responseCode);
            // The callback gets the body whatever the status code, and the code itself is only
            // logged.
            response(request.downloadHandler.text);
        }
    }
}

public enum CRUD
{
    GET,
    POST
}
