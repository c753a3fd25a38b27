/*
 * Records the player's position as timed samples during a run, limited to RecordFPS per second,
 * and keeps the best run from disk to move a ghost object. Each level has its own replay file,
 * named from the selected level index, holding a header and then the samples. SaveBestRecords
 * overwrites that file only when the current run's time is lower than the best run's, and an empty
 * best run reports infinite time, so any run with samples beats it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GhostReplay {
    protected float mUsedTime;
    protected List<Track> mTracks = new List<Track>();
    protected int mLastIndex;
    protected int mUsedCat = 2;
    protected bool mFinished;

    /// <summary>
    /// An empty replay never counts as finished, even when the flag is set.
    /// </summary>
    public bool Finished { get {
            if (IsEmpty) {
                return false;
            }
            return mFinished;
        } }
    public List<Track> Track { get { return mTracks; } }
    public int UsedCatId { get { return mUsedCat; } }
    public bool IsEmpty { get { return mTracks.Count == 0; } }
    /// <summary>
    /// Infinity for an empty replay makes any run with samples compare as faster in
    /// SaveBestRecords.
    /// </summary>
    public float UsedTime { get { 
            if (IsEmpty) {
                Debug.Log("find empty records, might this is the first time running?");
                return float.PositiveInfinity;
            }

            return mUsedTime;
        }
    }

    /// <summary>
    /// Clears the samples and the playback cursor; the used time, cat id and finished flag keep
    /// their values.
    /// </summary>
    public void Init() {
        mTracks.Clear();
        mLastIndex = 0;
    }

    public void AddTrack(Vector3 pos, Quaternion rot, float time) { 
        Track track = new Track();
        track.time = time;
        track.pos = pos;
        mTracks.Add(track);
        // Samples arrive in time order, so the latest sample's time serves as the run's duration.
        mUsedTime = time;
    }

    public bool SaveToFile(string path, bool finished) {
        path = Application.persistentDataPath + "/" + path;
        FileStream fs = null;
        try {
            fs = new FileStream(path, FileMode.Create);
        } catch (System.Exception e) {
            Debug.LogError("open file error:" + path + " msg:" + e.Message);
            return false;
        }

        using (BinaryWriter bw = new BinaryWriter(fs)) {
            bw.Write(CONST.VERSION);
            bw.Write(finished);
            bw.Write(GameManager.Instance.PData.LevelCatId);
            // The header stores the game manager's GameTime, and LoadFromFile reads it back as
            // UsedTime for later comparisons.
            bw.Write(GameManager.Instance.GameTime);
            bw.Write(mTracks.Count);
            for (int i = 0; i < mTracks.Count; ++i) {
                bw.Write(mTracks[i].time);
                bw.Write(mTracks[i].pos.x);
                bw.Write(mTracks[i].pos.y);
                bw.Write(mTracks[i].pos.z);
            }
        }

        fs.Close();
        return true;
    }

    public bool LoadFromFile(string path) {
        path = Application.persistentDataPath + "/" + path;
        // Samples are cleared before the file is opened, so a missing file leaves the replay empty
        // with infinite UsedTime.
        mTracks.Clear();

        FileStream fs = null;
        try {
            fs = new FileStream(path, FileMode.Open);
        } catch (System.Exception e) {
            Debug.Log("replay file has not been created:" + path + " exception:" + e.ToString());
            return false;
        }

        using (BinaryReader br = new BinaryReader(fs)) {
            int ver = br.ReadInt32();
            mFinished = br.ReadBoolean();
            mUsedCat = br.ReadInt32();
            mUsedTime = br.ReadSingle();
            int count = br.ReadInt32();
            Track track = new Track();
            for (int i = 0; i < count; ++i) {
                track.time = br.ReadSingle();
                track.pos.x = br.ReadSingle();
                track.pos.y = br.ReadSingle();
                track.pos.z = br.ReadSingle();
                mTracks.Add(track);
            }
        }

        fs.Close();
        return true;
    }

    public void ApplyToGhost(GameObject ghost, float elapsedTime) {
        // Playback stops once the cursor reaches the last sample, and does nothing when there are
        // no samples.
        if (mLastIndex == mTracks.Count - 1 || mTracks.Count == 0) {
            return;
        }

        // The cursor moves at most one sample per call, and only once elapsed time has passed the
        // current sample's time.
        if (elapsedTime >= mTracks[mLastIndex].time) {
            mLastIndex++;
        }

        Vector3 tgtPos = mTracks[mLastIndex].pos;
        Vector3 v = Vector3.zero;
        // SmoothDamp with a fresh zero velocity moves the ghost only part of the way toward the
        // target each call.
        ghost.transform.position = Vector3.SmoothDamp(ghost.transform.position, tgtPos, ref v, 0.035f);
    }
}

public class ReplayManager {
    protected float mLastRecordTime;
    protected GhostReplay mCurReplay = new GhostReplay();
    protected GhostReplay mBestReplay = new GhostReplay();
    public float RecordFPS = 30;

    public GhostReplay CurReplay { get { return mCurReplay; } }
    public GhostReplay BestReplay { get { return mBestReplay; } }

    public string CurSceneReplayPath { get {
            // The level index starts at zero, so the first level uses the file replay1.
            string path = "replay" + (GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1).ToString();
            return path;
        } }
    
    public bool Init() {
        mCurReplay.Init();
        mBestReplay.Init();
        mLastRecordTime = 0;
        return LoadBestRecords();
    }

    public void RecordTrack(Vector3 pos, Quaternion rot, float time) {
        float period = 1 / RecordFPS;
        // With RecordFPS 30 the period is about 0.033 seconds, so after a sample at 1.000 the next
        // is taken no earlier than about 1.033.
        if (mLastRecordTime + period > time) {
            return;
        }

        mLastRecordTime = time;
        CurReplay.AddTrack(pos, rot, time);
    }

    public bool LoadBestRecords() {
        Debug.Log("loading replay from: " + CurSceneReplayPath);
        return mBestReplay.LoadFromFile(CurSceneReplayPath);
    }

    public void SaveCurRecords(bool finished) {
        // An unfinished run may not replace a stored finished one; otherwise the current run is
        // written with its own finished flag.
        if (!finished && mBestReplay.Finished) {
            Debug.LogError("can't override the finished records!");
            return;
        }

        mCurReplay.SaveToFile(CurSceneReplayPath, finished);
    }

    public bool SaveBestRecords() {
        float curUsedTime = mCurReplay.UsedTime;
        float bestTime = mBestReplay.UsedTime;

        if (curUsedTime < bestTime) {
            Debug.Log("saving best replay to: " + CurSceneReplayPath);
            mCurReplay.SaveToFile(CurSceneReplayPath, true);
            return true;
        }

        return false;
    }
}
