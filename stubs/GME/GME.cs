// Stand-in for the Tencent GME voice SDK: recording writes a file, upload stores it and hands back its id, playing reports the end; callbacks are delivered by Poll.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace GME
{
    /// <summary>Result codes of the SDK calls.</summary>
    public class QAVError
    {
        public const int OK = 0;
        public const int ERR_FAIL = 1;
        public const int ERR_INVALID_ARGUMENT = 1004;
        public const int ERR_ROOM_NOT_EXIST = 1201;
        public const int ERR_VOICE_RECORD_NOT_START = 4097;
        public const int ERR_VOICE_FILE_NOT_EXIST = 8194;
        public const int ERR_VOICE_DOWNLOAD_FAIL = 12290;
    }

    /// <summary>Kinds of real-time voice room.</summary>
    public enum ITMGRoomType
    {
        ITMG_ROOM_TYPE_FLUENCY = 1,
        ITMG_ROOM_TYPE_STANDARD = 2,
        ITMG_ROOM_TYPE_HIGHQUALITY = 3,
    }

    public delegate void QAVEnterRoomComplete(int result, string error_info);
    public delegate void QAVExitRoomComplete();
    public delegate void QAVUploadFileCompleteCallback(int code, string filepath, string fileid);
    public delegate void QAVDownloadFileCompleteCallback(int code, string filepath, string fileid);
    public delegate void QAVPlayFileCompleteCallback(int code, string filepath);

    /// <summary>Where the stand-in keeps its state: the pending callbacks and the "uploaded" files.</summary>
    internal static class Host
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly List<(long due, Action call)> pending = new List<(long, Action)>();

        /// <summary>Milliseconds since the stand-in started.</summary>
        public static long Now { get { return clock.ElapsedMilliseconds; } }

        /// <summary>The folder that plays the voice server: uploaded files live here under their id (GME_STORE overrides it).</summary>
        public static string StoreDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GME_STORE");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Path.GetTempPath(), "gme-stand-in");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Post(Action call, long delayMs = 0)
        {
            lock (pending)
                pending.Add((Now + delayMs, call));
        }

        public static void Poll()
        {
            List<Action> due = new List<Action>();
            lock (pending)
            {
                long now = Now;
                for (int i = 0; i < pending.Count; i++)
                {
                    if (pending[i].due <= now)
                    {
                        due.Add(pending[i].call);
                        pending.RemoveAt(i);
                        i--;
                    }
                }
            }
            foreach (Action call in due)
                call();
        }

        public static void Cancel(Func<Action, bool> match)
        {
            lock (pending)
                pending.RemoveAll(x => match(x.call));
        }
    }

    /// <summary>The native poll entry: delivers the SDK's callbacks on the caller's thread.</summary>
    public static class QAVNative
    {
        public static int QAVSDK_Poll()
        {
            Host.Poll();
            return QAVError.OK;
        }
    }

    /// <summary>Builds the room key; the stand-in checks nothing and just packs the fields.</summary>
    public static class QAVAuthBuffer
    {
        public static byte[] GenAuthBuffer(int appId, string roomId, string openId, string key)
        {
            // This stub joins appId, roomId, openId and key as plain UTF-8 text with bars, unlike
            // the GME SDK, which derives an encrypted auth buffer from the key.
            return Encoding.UTF8.GetBytes(appId + "|" + roomId + "|" + openId + "|" + key);
        }
    }

    /// <summary>Microphone and speaker of the real-time room.</summary>
    public class ITMGAudioCtrl
    {
        bool micEnabled;
        int speakerVolume = 100;

        public int EnableMic(bool isEnabled)
        {
            // Only the flag is stored here; the GME SDK actually turns the microphone on or off.
            micEnabled = isEnabled;
            return QAVError.OK;
        }

        public int SetSpeakerVolume(int volume)
        {
            speakerVolume = volume;
            return QAVError.OK;
        }
    }

    /// <summary>The SDK context: initialisation and the real-time voice room.</summary>
    public class ITMGContext
    {
        static ITMGContext instance;
        readonly ITMGAudioCtrl audioCtrl = new ITMGAudioCtrl();
        string appId;
        string openId;
        string roomId;

        public event QAVEnterRoomComplete OnEnterRoomCompleteEvent;
        public event QAVExitRoomComplete OnExitRoomCompleteEvent;

        public static ITMGContext GetInstance()
        {
            if (instance == null)
                instance = new ITMGContext();
            return instance;
        }

        public int Init(string sdkAppId, string openID)
        {
            appId = sdkAppId;
            openId = openID;
            return QAVError.OK;
        }

        public int Uninit()
        {
            appId = null;
            openId = null;
            roomId = null;
            return QAVError.OK;
        }

        public int EnterRoom(string roomID, ITMGRoomType roomType, byte[] authBuffer)
        {
            if (string.IsNullOrEmpty(roomID) || authBuffer == null)
                return QAVError.ERR_INVALID_ARGUMENT;
            roomId = roomID;
            // Any non-empty room id and non-null buffer are accepted, and the completion always
            // reports OK on the next Poll. The SDK, by contrast, checks the auth buffer with its
            // server and can fail.
            Host.Post(() => OnEnterRoomCompleteEvent?.Invoke(QAVError.OK, string.Empty));
            return QAVError.OK;
        }

        public int ExitRoom()
        {
            if (roomId == null)
                return QAVError.ERR_ROOM_NOT_EXIST;
            roomId = null;
            audioCtrl.EnableMic(false);
            Host.Post(() => OnExitRoomCompleteEvent?.Invoke());
            return QAVError.OK;
        }

        public ITMGAudioCtrl GetAudioCtrl()
        {
            return audioCtrl;
        }
    }

    /// <summary>Voice messages: record to a file, upload it, download it, play it.</summary>
    public class ITMGPTT
    {
        static ITMGPTT instance;
        string recordingPath;
        long recordStart;
        Action playEnd;
        int speakerVolume = 100;

        public event QAVUploadFileCompleteCallback OnUploadFileComplete;
        public event QAVDownloadFileCompleteCallback OnDownloadFileComplete;
        public event QAVPlayFileCompleteCallback OnPlayFileComplete;

        public static ITMGPTT GetInstance()
        {
            if (instance == null)
                instance = new ITMGPTT();
            return instance;
        }

        public int StartRecording(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return QAVError.ERR_INVALID_ARGUMENT;
            recordingPath = filePath;
            recordStart = Host.Now;
            return QAVError.OK;
        }

        /// <summary>Ends the recording: the file holds the recorded length in milliseconds.</summary>
        public int StopRecording()
        {
            if (recordingPath == null)
                return QAVError.ERR_VOICE_RECORD_NOT_START;
            string path = recordingPath;
            recordingPath = null;
            long length = Host.Now - recordStart;
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                // Writes a text marker holding the elapsed milliseconds instead of captured audio;
                // PlayRecordedFile reads that number back as the play length.
                File.WriteAllText(path, "GME-VOICE " + length);
            }
            catch (Exception)
            {
                return QAVError.ERR_FAIL;
            }
            return QAVError.OK;
        }

        public int CancelRecording()
        {
            recordingPath = null;
            return QAVError.OK;
        }

        /// <summary>Stores the file in the stand-in's store and reports its id.</summary>
        public int UploadRecordedFile(string filePath)
        {
            if (!File.Exists(filePath))
                return QAVError.ERR_VOICE_FILE_NOT_EXIST;
            string fileId = "gme-" + Guid.NewGuid().ToString("N");
            // Copies the file into a local folder under a generated id instead of uploading it to
            // the GME server.
            File.Copy(filePath, Path.Combine(Host.StoreDir, fileId), true);
            Host.Post(() => OnUploadFileComplete?.Invoke(QAVError.OK, filePath, fileId));
            return QAVError.OK;
        }

        public int DownloadRecordedFile(string fileId, string downloadFilePath)
        {
            if (string.IsNullOrEmpty(fileId) || string.IsNullOrEmpty(downloadFilePath))
                return QAVError.ERR_INVALID_ARGUMENT;
            string stored = Path.Combine(Host.StoreDir, Path.GetFileName(fileId));
            int code = QAVError.ERR_VOICE_DOWNLOAD_FAIL;
            if (File.Exists(stored))
            {
                File.Copy(stored, downloadFilePath, true);
                code = QAVError.OK;
            }
            Host.Post(() => OnDownloadFileComplete?.Invoke(code, downloadFilePath, fileId));
            return QAVError.OK;
        }

        /// <summary>"Plays" the file: reports the end once its recorded length has passed.</summary>
        public int PlayRecordedFile(string filePath)
        {
            if (!File.Exists(filePath))
                return QAVError.ERR_VOICE_FILE_NOT_EXIST;
            StopPlayFile();
            long length = 0;
            string[] parts = File.ReadAllText(filePath).Split(' ');
            if (parts.Length == 2)
                long.TryParse(parts[1], out length);
            Action end = null;
            end = () =>
            {
                if (playEnd != end)
                    return;
                playEnd = null;
                OnPlayFileComplete?.Invoke(QAVError.OK, filePath);
            };
            playEnd = end;
            // No sound is played; the completion just fires after the stored length. For example,
            // a file reading "GME-VOICE 1500" ends on the first Poll at least 1500 ms later.
            Host.Post(end, length);
            return QAVError.OK;
        }

        public int StopPlayFile()
        {
            if (playEnd != null)
            {
                Action end = playEnd;
                playEnd = null;
                Host.Cancel(x => x == end);
            }
            return QAVError.OK;
        }

        public int SetSpeakerVolume(int volume)
        {
            // The volume is only stored, unlike the SDK, which applies it to playback.
            speakerVolume = volume;
            return QAVError.OK;
        }
    }
}
