// Stand-in for Proyecto26's RestClient over the UnityWebRequest stand-in, with a small promise: Then runs on
// success; a network or HTTP failure, or an exception thrown inside Then, goes to Catch.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Proyecto26
{
    /// <summary>
    /// Only the message is carried here. RestClient's RequestException also exposes StatusCode,
    /// IsHttpError, IsNetworkError and the server's response.
    /// </summary>
    public class RequestException : Exception
    {
        public RequestException(string message) : base(message) { }
    }

    public class ResponseHelper
    {
        public long StatusCode { get; internal set; }
        public string Text { get; internal set; }
    }

    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    class Promise<T> : IPromise<T>, IPromise
    {
        bool settled;
        T value;
        Exception error;
        Action<T> resolved;
        Action<Exception> rejected;

        internal void Resolve(T v) => Settle(v, null);
        internal void Reject(Exception e) => Settle(default, e);

        void Settle(T v, Exception e)
        {
            settled = true;
            value = v;
            error = e;
            if (e == null) resolved?.Invoke(v);
            else rejected?.Invoke(e);
        }

        void Subscribe(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (!settled)
            {
                resolved += onResolved;
                rejected += onRejected;
            }
            else if (error == null) onResolved(value);
            else onRejected(error);
        }

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise<T>();
            Subscribe(v =>
            {
                try
                {
                    onResolved(v);
                }
                catch (Exception e)
                {
                    next.Reject(e);
                    return;
                }
                next.Resolve(v);
            }, next.Reject);
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            Subscribe(next.Resolve, e =>
            {
                onRejected(e);
                next.Resolve(default);
            });
            return next;
        }
    }

    public static class RestClient
    {
        public static IPromise<ResponseHelper> Get(string url) => Send(url, UnityWebRequest.kHttpVerbGET, null);

        /// <summary>The body is sent as JSON.</summary>
        public static IPromise<ResponseHelper> Put(string url, object body) =>
            Send(url, UnityWebRequest.kHttpVerbPUT, Encoding.UTF8.GetBytes(JsonUtility.ToJson(body)));

        static IPromise<ResponseHelper> Send(string url, string method, byte[] body)
        {
            var promise = new Promise<ResponseHelper>();
            var request = new UnityWebRequest(url, method, new DownloadHandlerBuffer(), body == null ? null : new UploadHandlerRaw(body));
            request.SetRequestHeader("Content-Type", "application/json");
            request.SendWebRequest().completed += _ =>
            {
                if (request.isNetworkError || request.isHttpError) promise.Reject(new RequestException(request.error));
                else promise.Resolve(new ResponseHelper { StatusCode = request.responseCode, Text = request.downloadHandler.text });
            };
            return promise;
        }
    }
}
