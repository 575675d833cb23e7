/*
 * Plays audio clips by path on the shared manager object, giving each call to Play its own new
 * AudioSource. The clip comes from a pool or is loaded from under "Music/" through
 * ResourceManager. Live sources are tracked per path in mCurAudioSource until a coroutine destroys
 * each one after it stops playing. Paths in mBackgroundList count as background music and all
 * others as sound effects; two message listeners set the tracked sources of each group to volume 1
 * or 0, and Play applies the current switch to new sources. Init must run first, because it
 * creates the pool, the dictionary and the component that runs the coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : Manager
{
    private static ObjectPool<string, AudioClip> mMusicPool;
    private static string mMusicAssetPath = "Music/";
    /// <summary>
    /// Maps a path to its live sources; a key exists only while at least one source for it is
    /// tracked, which IsPlaying and CheckCanRemove rely on.
    /// </summary>
    private static Dictionary<string, List<AudioSource>> mCurAudioSource;
    private static MusicManager _instance;
    private static List<string> mBackgroundList = new List<string>();
    private static bool mBackgroundMusic = true;
    private static bool mSoundEffect = true;
    public MusicManager()
    { 
    }


    public static void Init()
    {   
        mMusicPool = new ObjectPool<string, AudioClip>(10);
        mMusicPool.HandleRemove = UnloadMusic;
        mMusicPool.CanRemove = CheckCanRemove;
        mCurAudioSource = new Dictionary<string, List<AudioSource>>();

        _instance = GetManagerObj().AddComponent<MusicManager>();
        GetManagerObj().AddComponent<AudioListener>();
        MusicManager.mBackgroundMusic = ConfigUtil.GetBoolField(ConfigType.MUSIC);
        MusicManager.mSoundEffect = ConfigUtil.GetBoolField(ConfigType.SOUND);
        mBackgroundList.Add(Enum_Music.main_scene1.ToString());
        mBackgroundList.Add(Enum_Music.main_scene2.ToString());
        mBackgroundList.Add(Enum_Music.world_scene.ToString());
        MsgManager.AddListener(MsgHelper.Action("music", "action_background_switch_update"), action_background_switch_update);
        MsgManager.AddListener(MsgHelper.Action("music", "action_sound_switch_update"), action_sound_switch_update);


    }

    public static void UnInit()
    {
        mCurAudioSource.Clear();
    }

    /// <summary>
    /// Expects a bool under "turn_on"; the cast throws if it is absent. Volumes become exactly 1 or
    /// 0, so a source started at 0.5 plays at 1.0 after the switch is turned on.
    /// </summary>
    public static void action_background_switch_update(Hashtable p)
    {
        bool turn_on = (bool)p["turn_on"];
        mBackgroundMusic = turn_on;
        float volume = turn_on ? 1.0f : 0.0f;
        foreach (var value in mBackgroundList)
        {
            if(mCurAudioSource.ContainsKey(value))
            {
                foreach(var item in mCurAudioSource[value])
                {
                    item.volume = volume;
                }
            }
        }
    }

    /// <summary>
    /// Applies to every tracked path that is not in mBackgroundList, so anything not listed there
    /// is treated as a sound effect.
    /// </summary>
    public static void action_sound_switch_update(Hashtable p)
    {
        bool turn_on = (bool)p["turn_on"];
        mSoundEffect = turn_on;
        float volume = turn_on ? 1.0f : 0.0f;
        foreach(var item in mCurAudioSource)
        {
            if (!mBackgroundList.Contains(item.Key))
            {
                foreach (var obj in mCurAudioSource[item.Key])
                {
                    obj.volume = volume;
                }
            }
        }
    }

    /// <summary>
    /// With needRePlay false an already tracked path is ignored; with true a further overlapping
    /// source is added under the same key.
    /// </summary>
    public static void Play(string musicPath, bool needRePlay = false, float volume = 1)
    {
        if(string.IsNullOrEmpty(musicPath))
        {
            return;
        }
        if (mCurAudioSource.ContainsKey(musicPath) && !needRePlay) 
        {
            return;
        }
        AudioClip audioClip = null;
        AudioSource audioComponent = GetManagerObj().AddComponent<AudioSource>();
        // A pool miss falls through to LoadMusic, which also adds the clip to the pool.
        if (mMusicPool.GetObject(musicPath, ref audioClip))
        {
            audioComponent.clip = audioClip;
        }
        else
        {
            audioComponent.clip = LoadMusic(musicPath);
        }
        if(audioComponent.clip == null)
        {
            return;
        }
        // The switch overrides the requested volume, e.g. volume 0.8 with background music off
        // becomes 0.
        if(mBackgroundList.Contains(musicPath))
        {
            volume = mBackgroundMusic ? volume : 0.0f;
        }
        else
        {
            volume = mSoundEffect ? volume : 0.0f;
        }
        // Looping is off so each source eventually stops and DestroyAudio can remove it.
        audioComponent.loop = false;
        audioComponent.volume = volume;
        audioComponent.Play();

        if (mCurAudioSource.ContainsKey(musicPath))
        {
            mCurAudioSource[musicPath].Add(audioComponent);
        }
        else
        {
            List<AudioSource> list = new List<AudioSource>();
            list.Add(audioComponent);
            mCurAudioSource.Add(musicPath,list);
        }

        _instance.StartCoroutine(DestroyAudio(audioComponent));
    }

    /// <summary>
    /// The key is removed before the components are destroyed; DestroyAudio then sees a destroyed
    /// source and does nothing further.
    /// </summary>
    public static void Stop(string musicPath)
    {
        if (string.IsNullOrEmpty(musicPath))
        {
            return;
        }
        if (!mCurAudioSource.ContainsKey(musicPath))
        {
            return;
        }
        List<AudioSource> list = mCurAudioSource[musicPath];
        mCurAudioSource.Remove(musicPath);
        for (int i = 0; i < list.Count;i++)
        {
            AudioSource audio = list[i];
            GameObject.Destroy(audio);
        }
    }
    public static bool IsPlaying(string musicPath)
    {
        if (string.IsNullOrEmpty(musicPath))
        {
            return false;
        }
        return mCurAudioSource.ContainsKey(musicPath);
    }
    #region private 

    /// <summary>
    /// Registered as the pool's CanRemove hook; it keeps a clip while any source for its path is
    /// still tracked.
    /// </summary>
    private static bool CheckCanRemove(string assetPath, AudioClip obj)
    {
        if (mCurAudioSource.ContainsKey(assetPath))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same "Music/" prefix as LoadMusic so the same asset is released.
    /// </summary>
    private static void UnloadMusic(string assetPath, AudioClip obj)
    {
        ResourceManager.UnLoad(mMusicAssetPath + assetPath);   
    }

    private static AudioClip LoadMusic(string assetPath)
    {
        var obj = ResourceManager.Load(mMusicAssetPath + assetPath) as AudioClip;
        if (obj != null)
        {
            mMusicPool.AddObject(assetPath, obj);
        }
        return obj;
    }

    /// <summary>
    /// Polls every 0.1 seconds until the source stops or is destroyed. The list is looked up by the
    /// clip's asset name, so cleanup matches only when the path given to Play equals that name; the
    /// component is destroyed only in that case.
    /// </summary>
    private static IEnumerator DestroyAudio(AudioSource clip)
    {
        while (clip != null && clip.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (clip != null)
        {
            if (mCurAudioSource.ContainsKey(clip.clip.name))
            {
                List<AudioSource> list = mCurAudioSource[clip.clip.name];
                list.Remove(clip);
                if(list.Count == 0)
                {
                    mCurAudioSource.Remove(clip.clip.name);
                }
                GameObject.Destroy(clip);
            }
           
        }
    }
    #endregion
}
