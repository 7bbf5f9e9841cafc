/*
 * A request is built by chaining Request setters, each of which writes form fields into one
 * dictionary and returns the same object. One of the action methods then sends it. The Response
 * classes are plain holders that LitJson fills by matching JSON keys to field names. Sending
 * blocks the calling thread until the answer arrives or ten seconds pass, and the callback runs on
 * that thread before the action method returns.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using LitJson;
using UnityEngine;

/// <summary>
/// Client of the game's web API: each request is an HTTP POST of its fields, with the logged-in
/// user's id and identity hash, to ProjectConfig.api_base, and its JSON answer is handed to the
/// callback. A failed connection still hands a Response, with the error in www_error.
/// </summary>
public class WebApi
{
    public delegate void RequestCallback (Response response, string www_error);

    public class ResponseUser
    {
        public int id;
        public string identity_hash;
        public string fb_user_id;
        public string fb_user_name;
        public string display_name;
        public string model_name;
        public int balance;
        public string ads_is_disabled;
        public int created_at;
        public int updated_at;
    }

    public class ResponseUserBooster
    {
    }

    public class ResponseStatistics
    {
        public double performance_coefficient;
        public int games_winned;
        public int g_f_as_2nd;
        public int g_f_as_3rd;
        public int g_f_as_last;
        public int games_abandoned;
    }

    public class Response
    {
        public bool success;
        public bool new_account_was_created;
        public ResponseUser user;
        public ResponseUserBooster[] user_boosters;
        public List<string> errorMessages;
        public ResponseStatistics statistics_all;
        public ResponseStatistics statistics_last_n;
        public int total_games;
        public int previous_games;
    }

    public class Request
    {
        /// <summary>
        /// A later setter or Load call replaces an earlier value for the same key. Send writes
        /// user_id and identity_hash last, so those two always win over values put in by Load.
        /// </summary>
        Dictionary<string, string> fields = new Dictionary<string, string> ();
        RequestCallback callback;

        public static Request Create () {
            return new Request ();
        }

        public Request FbUserId (string fb_user_id) {
            fields["fb_user_id"] = fb_user_id;
            return this;
        }

        public Request FbAccesToken (string fb_access_token) {
            fields["fb_access_token"] = fb_access_token;
            return this;
        }

        /// <summary>
        /// Flags are sent as the string Y. No setter removes a field, so a flag cannot be cleared
        /// on the same Request.
        /// </summary>
        public Request AutoCreateAccount () {
            fields["auto_create_account"] = "Y";
            return this;
        }

        public Request AutoLinkFB () {
            fields["auto_link_fb"] = "Y";
            return this;
        }

        public Request AddBoostersData () {
            fields["with_boosters"] = "Y";
            return this;
        }

        public Request AddStatisticsData () {
            fields["with_statistics"] = "Y";
            return this;
        }

        public Request Load (Dictionary<string, string> data) {
            foreach (KeyValuePair<string, string> field in data) fields[field.Key] = field.Value;
            return this;
        }

        public Request AddHash (string hash) {
            fields["hash"] = hash;
            return this;
        }

        public Request IncreaseBalance (string amount, string receipt, string platform) {
            fields["amount"] = amount;
            fields["receipt"] = receipt;
            fields["platform"] = platform;
            return this;
        }

        /// <summary>
        /// Without a callback, Send still posts and logs the outcome, but the response is dropped.
        /// </summary>
        public Request SetCallback (RequestCallback callback) {
            this.callback = callback;
            return this;
        }

        public void GetAccount () { Send ("account/get"); }

        public void CreateAccount () { Send ("account/create"); }

        public void UpdateAccount () { Send ("account/update"); }

        public void LinkFb () { Send ("account/link_fb"); }

        public void UnlinkFb () { Send ("account/unlink_fb"); }

        public void PurchaseConfirm () { Send ("purchase/confirm"); }

        /// <summary>
        /// The user fields are added only when a User instance exists with an id above zero, so a
        /// request before any account exists goes out without them.
        /// </summary>
        void Send (string action) {
            if (User.instance != null && User.instance.id > 0) {
                fields["user_id"] = User.instance.id.ToString ();
                fields["identity_hash"] = User.instance.identity_hash;
            }
            Response response;
            string www_error = string.Empty;
            try {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) }) {
                    // Result blocks until the post completes. A failure, including the ten-second
                    // timeout, surfaces wrapped in an AggregateException, and the catch unwraps it
                    // with GetBaseException.
                    HttpResponseMessage answer = client.PostAsync (ProjectConfig.api_base + action, new FormUrlEncodedContent (fields)).Result;
                    // For example, status 404 with reason phrase Not Found gives "404 Not Found".
                    // The body is still parsed, so the callback can see the server's own success
                    // flag and errorMessages.
                    if (!answer.IsSuccessStatusCode) www_error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                    response = JsonMapper.ToObject<Response> (answer.Content.ReadAsStringAsync ().Result);
                }
            } catch (Exception e) {
                www_error = e.GetBaseException ().Message;
                // This branch also catches a JSON parse failure after a bad status, and then the
                // exception message replaces the status text. Either way the callback gets a
                // Response whose success is false and whose only error message is www_error.
                response = new Response { errorMessages = new List<string> { www_error } };
            }
            // The log shows the server's success flag only when www_error is empty; otherwise it
            // shows the error text.
            Debug.Log ("Web API " + action + ": " + (www_error == string.Empty ? "success " + response.success : www_error));
            if (callback != null) callback (response, www_error);
        }
    }
}
