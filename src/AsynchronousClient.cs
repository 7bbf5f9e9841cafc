/*
 * Keeps one TCP connection to the game server alive across scene loads, sends JSON requests over
 * it, and turns the replies into static flags and strings that other scripts read. A socket
 * callback runs off the main thread and appends the received UTF-8 text to a shared string. On the
 * main thread, Update cuts at most one [START]…[END] frame from that text per frame and queues it,
 * then deserializes and handles the oldest queued message. Both sides take the lock on the message
 * list before touching the shared text. ConnectToGameServer must run before InitUser or any send,
 * because SendData does nothing while SocketState reports no connection.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using UnityEngine.UI;

public class AsynchronousClient : MonoBehaviour {
    /// <summary>
    /// Every message is framed as [START]json[END]. GetFirstDataString finds frames by these
    /// markers, and ExtractDataString strips them.
    /// </summary>
    public const string StartDelimeter = "[START]";
    public const string EndDelimeter = "[END]";

    /// <summary>
    /// It is static, so the connection outlives scene loads. ConnectToGameServer replaces it, and
    /// ReceiveCallback compares against it to drop text from a replaced socket.
    /// </summary>
    public static Socket clientSocket = null;

    /// <summary>
    /// It is sized to the socket's ReceiveBufferSize at connect time. Each read refills it from
    /// index 0, so only the first bytes up to the received count are valid.
    /// </summary>
    public static byte[] buffer;

    /// <summary>
    /// A new UTF-8 decoder is made for each connection, so that no partial character left over from
    /// an old connection leaks into the new one.
    /// </summary>
    public static Decoder Decoder;

    /// <summary>
    /// Update sets update_data, update_events, user_added and user_removed to true when matching
    /// messages arrive. Nothing in this class sets them back to false.
    /// </summary>
    public static bool was_reconnected_to_game_server = false;
    public static bool update_data = false;
    public static bool update_events = false;
    public static bool execute_powerups = false;
    public static bool user_added = false;
    public static bool user_removed = false;
    public static bool replay_exist = false;

    /// <summary>
    /// game_data and users_data hold the raw JSON text of the latest matching message, with the
    /// markers removed, not the parsed object.
    /// </summary>
    public static string game_data;
    public static string my_ID;
    public static string users_data;
    public static string user_model;

    /// <summary>
    /// Text that has been received but not yet cut into frames. It starts as null, and string
    /// concatenation with += treats null as empty. It is written only under the lock on
    /// all_game_data_strings.
    /// </summary>
    private string all_game_data_superstring;

    /// <summary>
    /// Index 0 plays outside the Online and Offline scenes and index 1 inside them, so UpdateMusic
    /// needs at least two entries.
    /// </summary>
    public AudioSource[] music;

    /// <summary>
    /// The shape of every server message. Json.NET fills only the properties that are present, so
    /// absent ones stay null, false or 0.
    /// </summary>
    public class RootObject
    {
        public string name { get; set; }
        public string type { get; set; }
        public string requestName { get; set; }
        public bool success { get; set; }
        public string[] errorsMessages { get; set; }
        public string errorCode { get; set; }
        public UserData userData { get; set; }
        public GameData gameData { get; set; }
        public bool wasReconnect{ get; set; }
    }

    public class UserData
    {
        public string id { get; set; }
        public string connectionID { get; set; }
        public string displayName { get; set; }
        public string modelName { get; set; }
        /// <summary>
        /// Zero is treated as absent, so Update passes only a nonzero value to DayCounter.GetTime.
        /// </summary>
        public int createdAt { get; set; }

        public bool adsIsDisabled { get; set; }
    }

    public class GameData
    {
        public List<Player> players { get; set; }        
    }

    public class Player
    {
        public int currentRow { get; set; }
        public int currentColumn { get; set; }
    }

	/// <summary>
	/// Raised from Update on the main thread for every message that deserializes, before the
	/// built-in handling runs.
	/// </summary>
	public event RootObjectDelegate OnRootObjectReceive;

	/// <summary>
	/// Set in Awake by the most recent instance to wake. Its object is kept across scene loads.
	/// </summary>
	public static AsynchronousClient Instance { get; private set; }

    void Awake() {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    void Start() {
        CheckForInternetConnection();
    }

    /// <summary>
    /// state is true on pause. The markAsIdle request is silently skipped if the socket is already
    /// down, because SendData checks SocketState first.
    /// </summary>
    void OnApplicationPause(bool state) {
        if (state) {
            Debug.Log ("Client has suspended the application.");
            SendData ("{\"type\": \"request\", \"name\": \"markAsIdle\"}");
        }
        else if (SceneManager.GetActiveScene().name == "Online") {
            Debug.Log ("Socket connected: " + SocketState ());

            // A dead socket gets a new connection and an initUser request. The reply's
            // wasReconnect then decides in Update whether to fetch the game data or to show that
            // the game is over.
            if (!SocketState ()) {
                ConnectToGameServer ();
                InitUser ();
            }
            else {

                // Queued messages are discarded because getGameData right after brings the current
                // state. The lock keeps a receive from putting the cleared text back.
                lock (all_game_data_strings) {
                    all_game_data_strings.Clear ();
                    all_game_data_superstring = null;
                }

                Debug.Log ("Client has resumed the application.");
                SendData ("{\"type\": \"request\", \"name\": \"markAsNonIdle\"}");
                SendData ("{\"type\": \"request\", \"name\": \"getGameData\"}");
            }
        }
    }

    void OnApplicationQuit() {
        Debug.Log ("Client has suspended the application.");
        SendData ("{\"type\": \"request\", \"name\": \"markAsIdle\"}");
    }


    /// <summary>
    /// Queue of complete message texts, oldest first. Its lock also guards
    /// all_game_data_superstring.
    /// </summary>
    private List<string> all_game_data_strings = new List<string> ();   

    /// <summary>
    /// Checks only the device's reachability setting, not whether the server answers. Start calls
    /// it and ignores the result.
    /// </summary>
    public bool CheckForInternetConnection () {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads ProjectConfig.api_base synchronously over HTTP, blocking the caller. Any exception,
    /// including an unreachable host, gives false.
    /// </summary>
    public bool CheckForWebApiConnection () {
        try {
            using (var client = new WebClient ()) {
                using (client.OpenRead (ProjectConfig.api_base)) {
                    Debug.Log ("Game Server status validated");
                    return true;
                }
            }
        } catch {
            return false;
        }
    }

    /// <summary>
    /// Poll with SelectRead for 1000 µs is true when data is waiting or the peer has closed, so
    /// Poll true with 0 bytes available means closed. Example: the peer sent FIN, Poll returns true
    /// and Available is 0, so the result is false. A socket with unread bytes counts as connected.
    /// </summary>
    public bool SocketState () {
        if (clientSocket == null)
            return false;

        bool part1 = clientSocket.Poll (1000, SelectMode.SelectRead);
        bool part2 = (clientSocket.Available == 0);
        if (part1 && part2)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Only shuts the socket down and does not close it. ConnectToGameServer closes it separately.
    /// </summary>
    public void DisconnectSocket () {
        if (SocketState ()) {
            clientSocket.Shutdown (SocketShutdown.Both);
            Debug.Log ("Disconnected from client socket: true");
        }
    }

    /// <summary>
    /// Connect blocks the calling thread. On a SocketException it returns false, leaving
    /// clientSocket as a new, unconnected socket. On success it makes a fresh buffer and decoder,
    /// empties the pending text and queue, and starts the receive loop.
    /// </summary>
    public bool ConnectToGameServer () {
        // The old socket is shut down and closed before being replaced.
        DisconnectSocket ();
        if (clientSocket != null)
            clientSocket.Close ();

        try {
            clientSocket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            clientSocket.Connect (ProjectConfig.ip, ProjectConfig.port);
        } catch (SocketException e) {
            Debug.Log (e.Message);
            return false;
        }

        Debug.Log ("Client socket connected: " + SocketState ());

        buffer = new byte[clientSocket.ReceiveBufferSize];
        Decoder = Encoding.UTF8.GetDecoder ();

        // Cleared before the first BeginReceive, so a half-received frame from the old connection
        // can't prefix the new connection's text.
        lock (all_game_data_strings) {
            all_game_data_superstring = string.Empty;
            all_game_data_strings.Clear ();
        }
        clientSocket.BeginReceive (buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback (ReceiveCallback), clientSocket);

        return true;
    }

    /// <summary>
    /// The JSON is built by concatenation, so the id and hash must contain no quotes or backslashes
    /// for the message to stay valid. The reply is handled in Update under requestName initUser.
    /// </summary>
    public void InitUser () {        
        Debug.Log ("Used connected to game server: true (ID: " + User.instance.id + ")");
        SendData ("{\"type\": \"request\", \"name\": \"initUser\", \"userType\": \"regular\", \"userID\": \"" + User.instance.id + "\", \"identityHash\": \"" + User.instance.identity_hash + "\"}");
    }

    /// <summary>
    /// Sends the request and then shuts the socket down, so the next use needs ConnectToGameServer.
    /// </summary>
    public void RemoveFromMachmaking () {
        SendData ("{\"type\": \"request\", \"name\": \"removeUserFromMatchmaking\"}");
        DisconnectSocket ();
    }

    public void RemoveFromGame () {
        SendData ("{\"type\": \"request\", \"name\": \"removeUserFromGame\"}");
    }

    void ReceiveCallback (IAsyncResult AR) {
        // The read is ended on the socket it was started on, which a reconnect may have replaced.
        Socket socket = (Socket) AR.AsyncState;
        int recieved;
        try {
            recieved = socket.EndReceive (AR);
        } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) {
            // A reset or closed connection ends the receive loop like a closed one.
            Debug.Log (e.Message);
            return;
        }

        // Zero bytes means the peer closed the connection. Returning without BeginReceive ends the
        // receive loop until ConnectToGameServer runs again. A replaced socket's text is dropped.
        if (recieved <= 0 || socket != clientSocket)
            return;

        // Only the received bytes are copied, because the rest of the shared buffer holds stale
        // data from earlier reads.
        byte[] recData = new byte[recieved];
        Buffer.BlockCopy (buffer, 0, recData, 0, recieved);

        // The decoder keeps state between calls. Bytes of a character split across two reads are
        // held back here and come out with the next read.
        int charCount = Decoder.GetCharCount (recData, 0, recData.Length);
        char[] chars = new char[charCount];
        Decoder.GetChars (recData, 0, recData.Length, chars, 0);

        string recievedData = new string (chars);

        // Update takes frames out of this text on the main thread; without the lock an append made
        // in between is overwritten and that message is lost.
        lock (all_game_data_strings)
            all_game_data_superstring += recievedData;

        // Receiving is re-armed only after this read's text is appended, so chunks stay in arrival
        // order. A reconnect may have closed the socket since the read ended.
        try {
            socket.BeginReceive (buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback (ReceiveCallback), socket);
        } catch (ObjectDisposedException) {
        }
    }

    /// <summary>
    /// Requests are encoded as ASCII, so any non-ASCII character is sent as '?'. When SocketState
    /// reports no connection, nothing is sent and no error is raised.
    /// </summary>
    public void SendData (string request) {
        if (!SocketState ())
            return;

        byte[] msg = Encoding.ASCII.GetBytes (request);
        SocketAsyncEventArgs sockAsync = new SocketAsyncEventArgs ();
        sockAsync.SetBuffer (msg, 0, msg.Length);
        // The arguments are disposed once the send is done, now or in its Completed event.
        sockAsync.Completed += (sender, args) => args.Dispose ();
        // SendAsync returns false when it finished synchronously. In that case Completed is not
        // raised, so the disposal has to happen here.
        if (!clientSocket.SendAsync (sockAsync))
            sockAsync.Dispose ();
    }

    /// <summary>
    /// Runs on the main thread and handles at most one message per frame. It first moves one
    /// complete frame into the queue, then handles the oldest queued entry and removes it.
    /// </summary>
    void Update () {
        UpdateMusic ();

        string data;
        lock (all_game_data_strings) {
            // Example: the text "x[START]{a}[END][START]{b" queues "{a}" and leaves "[START]{b"
            // waiting for its END.
            if (!String.IsNullOrEmpty (all_game_data_superstring) && ExtractDataString (ref all_game_data_superstring, out data, true)) {
                all_game_data_strings.Add (data);
            }
        }

        if (all_game_data_strings.Count > 0) {
            Debug.Log ("<b>Data from server:</b> \n " + all_game_data_strings [0]);
            try {
                // The message is parsed only to route it. Handlers that need the payload store the
                // raw JSON string instead.
                RootObject rootObject = JsonConvert.DeserializeObject<RootObject> (all_game_data_strings [0]);

                if (OnRootObjectReceive != null) {
                    OnRootObjectReceive (rootObject);
                }

                // On a successful initUser, a reconnect asks for the game state and stops here.
                // Otherwise, in the Online scene, the "game is over" alert is shown unless
                // uiFunctions.newGameRequested is set. In other scenes the message falls through
                // to the common removal at the end.
                if (rootObject.requestName == "initUser") {
                    if (rootObject.success == true) {
                        var user_object = rootObject.userData;

                        if (user_object != null) {

                            if (user_object.id != null)
                                my_ID = rootObject.userData.id;
                            if (user_object.modelName != null)
                                user_model = rootObject.userData.modelName;
                            if (user_object.createdAt != 0)
                                DayCounter.GetTime (rootObject.userData.createdAt);

                            // The ads state comes from User.instance, not from
                            // userData.adsIsDisabled in this reply.
                            if (User.instance.ads_is_disabled)
                                PlayerPrefs.SetInt ("AdsState", 1);
                            else
                                PlayerPrefs.SetInt ("AdsState", 0);

                            Debug.Log ("Ads disabled: " + User.instance.ads_is_disabled);
                        }

                        was_reconnected_to_game_server = rootObject.wasReconnect;

                        Debug.Log ("Did player reconnect: " + rootObject.wasReconnect);

                        if (rootObject.wasReconnect) {
                            all_game_data_strings.RemoveAt (0);
                            SendData ("{\"type\": \"request\", \"name\": \"getGameData\"}");
                            return;
                        }
                        else if (SceneManager.GetActiveScene().name == "Online") {
                            all_game_data_strings.RemoveAt (0);                            
                            if (!uiFunctions.newGameRequested)
                                Alert.instance.Warning ("The game is over.", "You were away for too long, better luck next time.", 2).SetOnCloseCallback(GameNav.instance.OpenMain);
                            return;
                        }
                    }
                    else {
                        // A failed initUser always ends at the main menu; only the message shown
                        // depends on errorCode.
                        switch (rootObject.errorCode) {
                        case "max_users_online_count_reached":
                            Debug.Log ("Cant initialize: maximal user count reached");
                            Alert.instance.Warning ("Max ammount users online reached.", "Our servers have reached maximum ammount of users they can handle.\nGive us few minutes to make a room for you.", 2).SetOnCloseCallback(GameNav.instance.OpenMain);
                            break;
                        default:                                                        
                            Alert.instance.Warning ("Oops, something went wrong!", "Gameserver currently is not available. Please try again later.", 2).SetOnCloseCallback (GameNav.instance.OpenMain);
                            break;
                        }

                        all_game_data_strings.RemoveAt (0);
                        return;
                    }
                }

                // Success needs no handling here, and listeners on OnRootObjectReceive still see
                // it.
                if (rootObject.requestName == "addUserToMatchmaking") {
                    if (rootObject.success == false) {
                        Debug.Log ("Could not add to matchmaking");
                        Alert.instance.Warning ("Something went wrong.", "We are working to fix this issue.", 2).SetOnCloseCallback(GameNav.instance.OpenMain);
                    }
                }

                if (rootObject.requestName == "getGameData") {
                    if (rootObject.success == false) {
                        Alert.instance.Warning ("The game is over.", "You were away for too long, better luck next time.", 2).SetOnCloseCallback(GameNav.instance.OpenMain);
                    }
                    else {
                        game_data = all_game_data_strings [0];
                        update_data = true;
                        // Child 9 of the main camera's parent is shown when fresh game data
                        // arrives and hidden when a game starts or a round ends, so that index
                        // must match the scene hierarchy.
                        Camera.main.transform.parent.transform.GetChild(9).gameObject.SetActive(true);
                    }
                }

                if (rootObject.name == "newUserAddedToMatchmakingItem") {
                    users_data = all_game_data_strings [0];
                    user_added = true;
                }

                if (rootObject.name == "userRemovedFromMatchmakingItem") {
                    users_data = all_game_data_strings [0];
                    user_removed = true;
                }

                // start game
                if (rootObject.name == "newGameIsCreated") {
                    // The Online scene is loaded by StartOnlineGame after about five seconds, not
                    // immediately.
                    game_data = all_game_data_strings [0];                    
                    update_data = true;
                    NetworkPlayerMapping.new_game = true;
					NetworkLogic.game_ended = false;
                    AnalyticsReporter.Report("Game mode", "Online", 1);

                    StartCoroutine (StartOnlineGame());

                    Camera.main.transform.parent.transform.GetChild(9).gameObject.SetActive(false);
                }

                // update within single match
                if (rootObject.name == "gameRoundIsOver" || rootObject.name == "gameIsOver") {
                    if (rootObject.name == "gameIsOver" ) {
						NetworkLogic.game_ended = true;
                    }
                        
                    // Both round end and game end raise update_events, and NetworkLogic.game_ended
                    // tells them apart.
                    game_data = all_game_data_strings [0];
                    update_events = true;
                                                            
                    Camera.main.transform.parent.transform.GetChild(9).gameObject.SetActive(false);
                }

                if (rootObject.name == "startingNewGameRound") {
                    // Only game_data is replaced here; no flag is set.
                    game_data = all_game_data_strings [0];
                }

                all_game_data_strings.RemoveAt (0);
            } catch (System.Exception ex) {
                // A message that fails to parse or to be handled is logged and dropped, so the
                // queue does not stall on it.
                Debug.Log (ex.Message);
                all_game_data_strings.RemoveAt (0);
            }
        }
    }

    void UpdateMusic() {
        // A "Music state" of 0, which is also the result when the key is missing, means music is
        // on; any other value stops every track. Each frame, the right track is started only if it
        // isn't already playing.
        if (PlayerPrefs.GetInt ("Music state") == 0) {
            if (SceneManager.GetActiveScene ().name == "Online" || SceneManager.GetActiveScene ().name == "Offline") {
                if (!music [1].isPlaying) {
                    music [0].Stop ();
                    music [1].Play ();
                }
            }
            else {
                if (!music [0].isPlaying) {
                    music [1].Stop ();
                    music [0].Play ();
                }
            }
        }
        else {
            foreach (var t in music) t.Stop ();
        }
    }

    /// <summary>
    /// Returns false with data empty when no complete frame exists, leaving manyData unchanged.
    /// With trimmed, the markers are removed by splitting on them and keeping the first piece, so a
    /// payload that contains either marker text is cut at that point.
    /// </summary>
    public static bool ExtractDataString (ref string manyData, out string data, bool trimmed = false) {
        data = GetFirstDataString (manyData);
        if (data == string.Empty) {
            return false;
        }

        if (data.Length > 0) {
            // The first occurrence of the frame text is the one just found, because data begins at
            // the first START. Text before it belongs to no frame and goes with it.
            manyData = manyData.Remove (0, manyData.IndexOf (data) + data.Length);

            if (trimmed == true) {
                data = data.Split (new[] { StartDelimeter, EndDelimeter }, StringSplitOptions.RemoveEmptyEntries) [0];
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the first frame with its markers. For example, "ab[START]x[END]" gives
    /// "[START]x[END]".
    /// </summary>
    public static string GetFirstDataString (string manyData) {
        // END is searched from the START position, so an END that comes earlier is skipped, and
        // without a later END there is no frame yet.
        if (manyData.Contains (StartDelimeter) && manyData.IndexOf (EndDelimeter, manyData.IndexOf (StartDelimeter)) >= 0) {
            int startIndex = manyData.IndexOf (StartDelimeter);
            int endIndex = manyData.IndexOf (EndDelimeter, startIndex) + EndDelimeter.Length;
            return manyData.Substring (startIndex, endIndex - startIndex);
        }
        return string.Empty;
    }
								
    /// <summary>
    /// Waits 4 s, starts the fade, and waits another 1 s so the fade can play before the Online
    /// scene loads.
    /// </summary>
    IEnumerator StartOnlineGame() {
        GameObject fade_transition = GameObject.Find ("Fade transition canvas");      

        DayCounter.times_played += 1;

        // times_played alternates between 1 and 0 across games: 0 becomes 1, and 1 becomes 2,
        // which wraps to 0.
        if (DayCounter.times_played > 1)
            DayCounter.times_played = 0;
                    
        yield return new WaitForSeconds (4);
        fade_transition.GetComponent<Animator> ().Play ("Fade in");
        yield return new WaitForSeconds (1);

        SceneManager.LoadScene ("Online");
    }
}
