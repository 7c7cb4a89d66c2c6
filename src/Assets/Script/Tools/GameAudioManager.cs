/*
 * Plays the sound effects and the background loop from AudioSources on child objects, looked up by
 * name. Awake turns each child into a unit keyed by the child's name and maps each AudioName value
 * to its text name, so the enum-based methods only translate and call the string-based ones. The
 * isMute flag, read from saved settings or set through the switches, gates the play calls, while
 * stop calls run regardless. Coroutines ramp volumes over real time for cross-fades, fade-ins and
 * fade-outs, and copies of a unit are made on demand so one sound can overlap itself.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Game audio manager.
/// 唯一一個可以播音效的類別
/// </summary>
public class GameAudioManager : MonoBehaviour
{
	// 音效複製用的Prefab，內部需要有一個音效檔
	public GameObject baseAudioPrefab;
	// 同一時間內的最多同一個音效撥放數
	public  int maxAudioCount = 10;

	/// <summary>
	/// Singleton
	/// </summary>
	private static GameAudioManager instance;

	/// <summary>
	/// Falls back to searching the scene when instance is empty, as it is before Awake runs and
	/// after OnDisable clears it.
	/// </summary>
	public static GameAudioManager GetInstance(){
		if (instance == null) {
			instance = GameObject.FindObjectOfType<GameAudioManager>();
		}

		return instance;

	}

	[System.Serializable]
	public class MultipleAudioUnit
	{
		public string audioName;
		public AudioSource audio;
		/// <summary>
		/// Set by PlayMultipleAudio and compared by reference in StopMultipleAudio, so a caller
		/// stops only the units started for it.
		/// </summary>
		internal object owner;
	}

	/// <summary>
	/// Target level for fade-ins and the level XOut restores; XFade also uses it as the second
	/// source's end volume.
	/// </summary>
	public float maxSfxVolume;

	// 遊戲的總背景音
	public AudioSource loopBgm;

	public bool enableMultipleAudio;

	public bool isMute;


	/// <summary>
	/// Maps each AudioName value to its enum name, which must match a child object's name for a
	/// lookup to find a unit.
	/// </summary>
	Dictionary<AudioName, string> audioNameDictionary;
	// 套用 多重(複製)音效的字典
	Dictionary<string,List<MultipleAudioUnit>> mutipleAudioDictionary ;

	void Awake()
	{
		// 初始化相關字典
		mutipleAudioDictionary = new Dictionary<string,List<MultipleAudioUnit>>();
		audioNameDictionary = new Dictionary<AudioName, string>(); 

		// Each child must carry an AudioSource; when two children share a name, only the first is
		// kept.
		foreach (Transform child in transform) {
			MultipleAudioUnit unit = new MultipleAudioUnit();
			unit.audioName = child.name;
			unit.audio = child.GetComponent<AudioSource>();
			unit.audio.playOnAwake = false;

			if (!mutipleAudioDictionary.ContainsKey(unit.audioName)) {
				mutipleAudioDictionary.Add(unit.audioName,new List<MultipleAudioUnit>() {unit} );
			}
		}

		instance = this;

		foreach(AudioName name in System.Enum.GetValues(typeof(AudioName))){
			audioNameDictionary.Add (name, name.ToString());
		}
	}

	// 處理一沒關背景音樂就不播，再開啟背景音樂會重新撥放
	void OnEnable () {

		if (loopBgm != null && !loopBgm.isPlaying) {
			loopBgm.Play();
		}

    	// Running UpdateSetting here as well as in Start applies the saved mute choice on every
    	// enable, not only at startup.
    	UpdateSetting() ;
	}

	void Start() {
		UpdateSetting() ;
	}

	/// <summary>
	/// Clearing the instance lets GetInstance find whichever manager is active next.
	/// </summary>
	void OnDisable() {
		instance = null;
	}


	/// <summary>
	/// Unpauses the loop only when it is not muted after the saved settings are applied.
	/// </summary>
	void ResumeAudioPlay() {
		if (loopBgm != null) {
			if (!UpdateSetting()) {
				loopBgm.UnPause ();
			}
		}
	}

	/// <summary>
	/// 取得遊戲聲音控制設定並區分各別設定
	/// </summary>
	/// <returns><c>true</c>, if the background music is muted, <c>false</c> otherwise.</returns>
	bool UpdateSetting(){

		// Settings are applied only once the saved SettingConfig flag is true; otherwise isMute
		// and the loop keep their current values. A sound switch that is off sets isMute and mutes
		// the loop, while a switch that is on leaves the loop's mute state as it is.
		bool settingConfig = GameSettingViewModel.PlayerPrefsGetBool("SettingConfig");

		if (settingConfig) {
			isMute = !GameSettingViewModel.PlayerPrefsGetBool("SoundSwitch");

			if(isMute) {
				if (loopBgm != null) {
					loopBgm.mute = isMute;
				}
			}else{
			}
		}
		// Reports the loop's actual mute state, not only what this call changed, and gives false
		// when there is no loop.
		return loopBgm != null && loopBgm.mute;
	}

	/// <summary>
	/// 轉換音效播放
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="source">Source.</param>
	/// <param name="dest">Dest.</param>
	public void FadeAudio (float duration, AudioName source, AudioName dest)
	{
		if (isMute) {
			return;
		}

		List<MultipleAudioUnit> sourceList = null;
		List<MultipleAudioUnit> destList = null;

		// Only the first unit of each list, the original child, takes part in the fade; if either
		// name has no unit, nothing happens.
		mutipleAudioDictionary.TryGetValue (audioNameDictionary [source], out sourceList);
		mutipleAudioDictionary.TryGetValue (audioNameDictionary [dest], out destList);

		if (sourceList == null || destList == null) {
			return;
		}

		StartCoroutine (XFade (duration, sourceList[0].audio, destList[0].audio));
	}

	/// <summary>
	/// 設定音樂部分開關
	/// 不會去搜 loopBgm
	/// </summary>
	/// <param name="soundSwitch">If set to <c>true</c> sound switch.</param>
	public void SetSoundSwitch( bool soundSwitch)
	{
		// 所有聲音 Mute 處理
		foreach (KeyValuePair<string,List<MultipleAudioUnit>> child in mutipleAudioDictionary) {
			foreach (MultipleAudioUnit unit in child.Value) {
				// Mutes or unmutes every unit, copies included, and then the loop.
				unit.audio.mute = soundSwitch == false;
			}
		}

		// isMute also blocks later play calls, so switching off both silences current sounds and
		// keeps new ones from starting.
		isMute = soundSwitch == false;

		if (isMute) {
			loopBgm.mute = true;
		}else{
			loopBgm.mute = false;
		}
	}
		
	/// <summary>
	/// 特效音開關設定
	/// </summary>
	/// <param name="effectSwitch">If set to <c>true</c> effect switch.</param>
	public void SetEffectSwitch(bool effectSwitch)
	{
		// Only the units change; isMute and the loop are left alone, so play calls still start
		// sources, just silently.
		foreach (KeyValuePair<string,List<MultipleAudioUnit>> child in mutipleAudioDictionary) {
			foreach (MultipleAudioUnit unit in child.Value) {
				unit.audio.mute = effectSwitch == false;
			}
		}
	}

	/// <summary>
	/// 播放音效方法 不能被播放停頓
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlaySingleAudio(AudioName audioName)
	{
		// Like the other AudioName overloads, this only turns the enum value into its name and
		// passes it to the string version.
		PlaySingleAudio (audioNameDictionary [audioName]);
	}

	/// <summary>
	/// 播放音效方法 不受暫停影響
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlayAudioIgnorePause(AudioName audioName)
	{
		PlayAudioIgnorePause (audioNameDictionary[audioName]);
	}

	/// <summary>
	/// 播放音效方法 不受暫停影響
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlayAudioIgnorePause(string audioName)
	{
		if (isMute) {
			return;
		}

		if (mutipleAudioDictionary.ContainsKey(audioName)) {

			MultipleAudioUnit unit = mutipleAudioDictionary[audioName][0];

			if (unit.audio.isPlaying) {
				return;
			}

			// The flag lets this source play while AudioListener.pause is set, and it stays on for
			// later plays of the same unit.
			unit.audio.ignoreListenerPause = true;
			unit.audio.Play();
		}
	}

	/// <summary>
	/// 播放音效方法 不能被播放停頓 能被其他相同音效中斷
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlayeInterruptSingleAudio(AudioName audioName)
	{
		InterruptPlaySingleAudio (audioNameDictionary[audioName]);
	}

	/// <summary>
	/// 播放音效方法 能被停頓
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void RandomPitchPlayAudio (AudioName audioName)
	{
		PlayRandomPitchAudio(audioNameDictionary [audioName]);
	}

	/// <summary>
	/// 中斷播放某個音效
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void StopSingleAudio (AudioName audioName)
	{
		StopSingleAudio (audioNameDictionary [audioName]);
	}

	/// <summary>
	/// 播放指定分身音效
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	/// <param name="owner">外部物件</param>
	public void PlayMultipleAudio (AudioName audioName, object owner) {
		PlayMultipleAudio (audioNameDictionary [audioName], owner);
	}

	/// <summary>
	/// 停止分身聲效的播放
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	/// <param name="owner">外部物件</param>
	public void StopMultipleAudio (AudioName audioName, object owner) {
		StopMultipleAudio (audioNameDictionary [audioName], owner);
	}

	/// <summary>
	/// 檢查技能音效是否播放中
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	/// <param name="action">Action.</param>
	public void PlayerSkillAudio(AudioName audioName, System.Action action) {
		var name = audioNameDictionary [audioName];

		StartCoroutine (CheckSkillAudio (name, action));
	}

	/// <summary>
	/// Plays the first unit and, after waiting the clip's length in scaled game time, invokes the
	/// callback. When muted, when the name has no unit, or when the sound is already playing, the
	/// coroutine ends at once and the callback never runs.
	/// </summary>
	IEnumerator CheckSkillAudio(string audioName, System.Action call) {
		if (isMute) {
			yield break ;
		}

		if (mutipleAudioDictionary.ContainsKey(audioName)) {
			MultipleAudioUnit unit = mutipleAudioDictionary[audioName][0];

			if (unit.audio.isPlaying) {
				yield break;
			}

			unit.audio.Play();

			yield return new WaitForSeconds (unit.audio.clip.length);

			if (call != null) {
				call ();
			}
		}
	}

	#region 無 AudioName

	/// <summary>
	/// 播放音效方法 不能被播放停頓
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlaySingleAudio(string audioName)
	{
		if (isMute) {
			return;
		}

		if (mutipleAudioDictionary.ContainsKey(audioName)) {

			// Only the first unit is used, and a call while it still plays is dropped rather than
			// restarting it.
			MultipleAudioUnit unit = mutipleAudioDictionary[audioName][0];

			if (unit.audio.isPlaying) {
				return;
			}

			unit.audio.Play();
		}
	}

	/// <summary>
	/// 播放音效方法 不能被播放停頓 能被其他相同音效中斷
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void InterruptPlaySingleAudio(string audioName)
	{
		if (isMute) {
			return;
		}

		if (mutipleAudioDictionary.ContainsKey(audioName)) {

			MultipleAudioUnit unit = mutipleAudioDictionary[audioName][0];

			// 中斷播放
			if (unit.audio.isPlaying) {
				// Stopping first makes the sound restart from its beginning.
				unit.audio.Stop();
			}

			unit.audio.Play();
		}
	}

	/// <summary>
	/// 隨機 Pitch 相關方式能被停頓
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void PlayRandomPitchAudio (string audioName)
	{
		if (isMute) {
			return;
		}

		if (mutipleAudioDictionary.ContainsKey(audioName)) {
			
			MultipleAudioUnit unit = mutipleAudioDictionary[audioName][0];
			
			if (unit.audio.isPlaying) {
				return;
			}
			
			// The pitch, between 0.5 and 1, stays on the source, so later plays of this unit
			// through other methods keep the last pitch chosen.
			unit.audio.pitch = UnityEngine.Random.Range(0.5f, 1f);   
			unit.audio.Play();
		}
	}

	/// <summary>
	/// 中斷播放某個音效
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	public void StopSingleAudio (string audioName)
	{
		// Stops only the first unit, and does so even when muted; copies made by PlayMultipleAudio
		// keep playing.
		if (mutipleAudioDictionary.ContainsKey(audioName)) {

			MultipleAudioUnit unit = mutipleAudioDictionary[audioName][0];

			unit.audio.Stop();
		}
	}
	#endregion
	/// <summary>
	/// 開啟複製模式播放音效
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	/// <param name="owner">Owner.</param>
	public void PlayMultipleAudio (string audioName, object owner) {

		if (isMute) {
			return;
		}

		if (mutipleAudioDictionary.ContainsKey(audioName)) {

			List<MultipleAudioUnit> listUnit = mutipleAudioDictionary[audioName];
			MultipleAudioUnit finalAudio = null;

			//找一個沒播放中的音源
			foreach (MultipleAudioUnit each in listUnit) {
				// The loop does not break, so the last idle unit in list order wins; with units
				// [playing, idle, idle] the third one plays.
				if (each.audio.isPlaying) {
					continue;
				}else{
					finalAudio = each;
				}
			}

			//找不到空的就創一個
			if (finalAudio == null) {
				// The limit counts the original unit too; with maxAudioCount 10 and ten units all
				// playing, the call is dropped without sound.
				if (listUnit.Count >= maxAudioCount) {
					return;
				}
				MultipleAudioUnit copyAudio = listUnit[0];
				// The copy comes from the prefab, sits under the original unit's object, takes its
				// name and clip, and keeps the prefab's other AudioSource settings. Adding it to
				// the list lets later calls reuse it once idle.
				GameObject newAudio = GameObject.Instantiate(baseAudioPrefab);
				newAudio.transform.SetParent(copyAudio.audio.transform, false);
				newAudio.name = audioName;

				MultipleAudioUnit duplicateUnit = new MultipleAudioUnit();
				duplicateUnit.audioName = audioName;
				duplicateUnit.audio = newAudio.GetComponent<AudioSource>();
				
				duplicateUnit.audio.clip = copyAudio.audio.clip;
				
				finalAudio = duplicateUnit;
				mutipleAudioDictionary[audioName].Add(duplicateUnit);
			}

			finalAudio.owner = owner;
			finalAudio.audio.Play();
		}
	}

	/// <summary>
	///  停止發出此音效的該單元
	/// </summary>
	/// <param name="audioName">Audio name.</param>
	/// <param name="owner">Owner.</param>
	public void StopMultipleAudio(string audioName, object owner) {
		if (mutipleAudioDictionary.ContainsKey(audioName)) {
			
			List<MultipleAudioUnit> listUnit = mutipleAudioDictionary[audioName];

			// Owners are not cleared on stop, so a later stop with the same owner matches the same
			// units again.
			foreach (MultipleAudioUnit each in listUnit) {
				if (each.owner == owner) {
					each.audio.Stop ();
				}
			}
		}
	}

/// <summary>
/// 轉場效果，第二個音效逐漸大聲取代第一個音效
/// </summary>
/// <returns>The fade.</returns>
/// <param name="duration">Duration.</param>
/// <param name="a1">A1.</param>
/// <param name="a2">A2.</param>
IEnumerator XFade (float duration, AudioSource a1, AudioSource a2,System.Action runOnEndFunction = null)
{
	float originalVolume = a1.volume;
	
	// Timing uses real time since startup, so fades keep running when Time.timeScale is zero.
	float startTime = Time.realtimeSinceStartup;
	float endTime = startTime + duration;
	
	if (!a2.isPlaying) {
		a2.Play();
	}
	
	float a1StartVolume = a1.volume;
	float a2StartVolume = a2.volume;
	
	
	float deltaPercent = 0;
	float a1DeltaVolume = 0;
	float a2DeltaVolume = 0;

	float startMaxMusicVolume = maxSfxVolume;

	float volumePercent = 1;

	while (Time.realtimeSinceStartup < endTime) {
		volumePercent = 1;
		
		// The window restarts whenever more than a full duration remains, which keeps the elapsed
		// time between zero and duration.
		if (endTime - Time.realtimeSinceStartup > duration) {
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + duration;
		}
		
		// For example, with duration 2, after 0.5 seconds deltaPercent is 0.25; a1 starting at 0.8
		// gives 0.6, and a2 starting at 0.2 with maxSfxVolume 1 gives 0.2 + 0.25 * 0.8 = 0.4
		// before clamping.
		deltaPercent = (Time.realtimeSinceStartup - startTime) / duration;
		a1DeltaVolume = deltaPercent * a1StartVolume;
		a2DeltaVolume = (deltaPercent) * (startMaxMusicVolume - a2StartVolume);
		
		a1.volume = Mathf.Clamp (0, (a1StartVolume - a1DeltaVolume) * volumePercent, originalVolume);
		a2.volume = Mathf.Clamp (0, (a2DeltaVolume + a2StartVolume) * volumePercent, originalVolume);
		yield return null;
	}
	
	// After the loop the first source is silenced, stopped and rewound to its first sample, and
	// only then does the callback run.
	a1.volume = 0;
	a1.Stop ();
	a1.timeSamples = 0;


	if (runOnEndFunction != null) {
		runOnEndFunction();
	}

}

/// <summary>
/// 漸出播放
/// </summary>
/// <returns>The out.</returns>
/// <param name="duration">Duration.</param>
/// <param name="a1">A1.</param>
/// <param name="runOnEndFunction">Run on end function.</param>
IEnumerator XOut (float duration, AudioSource a1, System.Action runOnEndFunction = null)
{
	float startTime = Time.realtimeSinceStartup;
	float endTime = startTime + duration;
	
	float maxVolume = a1.volume;
	float deltaVolume = 0;

	float volumePercent = 1;
	
	while (Time.realtimeSinceStartup < endTime) {
		volumePercent = 1;
		
		if (endTime - Time.realtimeSinceStartup > duration) {
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + duration;
		}
		
		// For example, with duration 1 and a starting volume of 0.6, the volume is 0.3 after half
		// a second.
		deltaVolume = ((Time.realtimeSinceStartup - startTime) / duration) * maxVolume;
		a1.volume = Mathf.Clamp01((maxVolume - deltaVolume) * volumePercent);
		yield return null;
	}
	
	// Restoring maxSfxVolume after stopping makes the next plain Play of this source start at full
	// level.
	a1.volume = maxSfxVolume;
	a1.Stop ();
	a1.timeSamples = 0;
	
if (runOnEndFunction != null) {
		runOnEndFunction();
	}
}

/// <summary>
/// 漸進播放
/// </summary>
/// <returns>The in.</returns>
/// <param name="duration">Duration.</param>
/// <param name="a1">A1.</param>
/// <param name="runOnEndFunction">Run on end function.</param>
IEnumerator XIn (float duration, AudioSource a1, System.Action runOnEndFunction = null)
{
	float startTime = Time.realtimeSinceStartup;
	float endTime = startTime + duration;
	
	float a1StartVolume = 0;

	float startMaxMusicVolume = maxSfxVolume;

	float volumePercent = 1;

	// Starts from silence; with duration 2 and maxSfxVolume 0.8, the volume is 0.4 after one
	// second and exactly 0.8 at the end.
	a1.volume = a1StartVolume;
	if(!a1.isPlaying) {
		a1.Play();
	}
	float deltaVolume = 0;
	
	while (Time.realtimeSinceStartup < endTime) {
		volumePercent = 1;
		
		if (endTime - Time.realtimeSinceStartup > duration) {
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + duration;
		}
		
		deltaVolume = (Time.realtimeSinceStartup - startTime) / duration * (startMaxMusicVolume - a1StartVolume);		
		a1.volume = Mathf.Clamp01((deltaVolume+a1StartVolume) * volumePercent);
		
		yield return null;
	}
	
	a1.volume = startMaxMusicVolume;
if (runOnEndFunction != null) {
		runOnEndFunction();
	}
}

IEnumerator XInOut (float inDuration, float outDuration, float waitTime, AudioSource a1)
{
	
	// Fades in over inDuration to maxSfxVolume, holds for waitTime, then fades out over
	// outDuration to zero, stops and rewinds.
	float startTime = Time.realtimeSinceStartup;
	float endTime = startTime + inDuration;
	
	float a1StartVolume = 0;
	float startMaxMusicVolume = maxSfxVolume;

	
	float volumePercent = 1;

	a1.volume = a1StartVolume;
	if(!a1.isPlaying) {
		a1.Play();
	}
	
	
	float deltaVolume = 0;
	
	while (Time.realtimeSinceStartup < endTime) {
		volumePercent = 1;
		
		if (endTime - Time.realtimeSinceStartup > inDuration) {
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + inDuration;
		}
		
		deltaVolume = (Time.realtimeSinceStartup - startTime) / inDuration * (startMaxMusicVolume - a1StartVolume);
		
		a1.volume = Mathf.Clamp01((deltaVolume+a1StartVolume) * volumePercent);
		
		yield return null;
	}
	
	a1.volume = startMaxMusicVolume;
	
	// WaitForSeconds counts scaled game time, unlike the ramps, so the hold stretches or stalls
	// with Time.timeScale.
	yield return new WaitForSeconds (waitTime);
	
	startTime = Time.realtimeSinceStartup;
	endTime = startTime + outDuration;
	
	float maxVolume = a1.volume;
	deltaVolume = 0;

	volumePercent = 1;

	while (Time.realtimeSinceStartup < endTime) {
		volumePercent = 1;
		
		if (endTime - Time.realtimeSinceStartup > outDuration) {
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + outDuration;
		}
		
		deltaVolume = ((Time.realtimeSinceStartup - startTime) / outDuration) * maxVolume;
		a1.volume = Mathf.Clamp01((maxVolume - deltaVolume) * volumePercent);

		yield return null;
	}

	a1.volume = 0;
	a1.Stop ();
	a1.timeSamples = 0;

}

IEnumerator XFadeOutIn (float inDuration, float outDuration, float waitTime, float minVolume, AudioSource a1)
{

	
	
	// Ducks the source toward minVolume over outDuration, holds for waitTime, then raises it from
	// minVolume to maxSfxVolume over inDuration without ever stopping it.
	float startTime = Time.realtimeSinceStartup;
	float endTime = startTime + outDuration;
	
	float maxVolume = a1.volume;
	float deltaVolume = 0;

	float volumePercent = 1;


	while (Time.realtimeSinceStartup < endTime) {
		volumePercent = 1;
		
		if (endTime - Time.realtimeSinceStartup > outDuration) {
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + outDuration;
		}
		
		deltaVolume = ((Time.realtimeSinceStartup - startTime) / outDuration) * maxVolume;
		// The clamp floors the ramp at minVolume; starting at 1 with minVolume 0.3, the volume
		// flattens at 0.3 from 70% of outDuration onward.
		a1.volume = Mathf.Clamp((maxVolume - deltaVolume) * volumePercent, minVolume,1);
		
		yield return null;
	}
	
	
	a1.volume = minVolume;
	
	yield return new WaitForSeconds (waitTime);
	
	startTime = Time.realtimeSinceStartup;
	endTime = startTime + inDuration;
	
	float a1StartVolume = minVolume;
	float startMaxMusicVolume = maxSfxVolume;

	volumePercent = 1;
	
	a1.volume = a1StartVolume;
	if(!a1.isPlaying) {
		a1.Play();
	}
	
	
	deltaVolume = 0;
	
	while (Time.realtimeSinceStartup < endTime) {
		volumePercent = 1;
		
		if (endTime - Time.realtimeSinceStartup > inDuration) {
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + inDuration;
		}
		
		// For example, with minVolume 0.2, maxSfxVolume 1 and inDuration 2, the volume is 0.2 +
		// 0.5 * 0.8 = 0.6 one second in.
		deltaVolume = (Time.realtimeSinceStartup - startTime) / inDuration * (startMaxMusicVolume - a1StartVolume);		
		if (a1 != null) {
			a1.volume = Mathf.Clamp01((deltaVolume+a1StartVolume) * volumePercent);
		}
		
		yield return null;
	}
	
	if (a1 != null) {
		a1.volume = startMaxMusicVolume;
	}
}

//此為產生音檔列表的工具函式，勿動
	private static void OutputAudioEnum()
	{
		// Builds C# source for the AudioName enum and writes it to the console. Each mp3 and wav
		// file directly inside either folder becomes one member, sorted within its folder.
		string pathAudio = "Assets/Audio";
		string pathAudioBgm = "Assets/Audio/BGM";

		StringBuilder sb = new StringBuilder();
		sb.AppendLine("public enum AudioName");
		sb.AppendLine("{");
		OutputAudioEnum(sb, pathAudio);
		OutputAudioEnum(sb, pathAudioBgm);
		sb.AppendLine("}\r\n");

		System.Console.Write(sb.ToString());
	}
	
	private static void OutputAudioEnum(StringBuilder sb, string path)
	{
		List<string> fileList = new List<string>();
		string[] types = {"*.mp3","*.wav"};
		foreach (string t in types)
		{
			string[] subFiles = Directory.GetFiles(path, t, SearchOption.TopDirectoryOnly);
			fileList.AddRange(subFiles);
		}

		fileList.Sort();
		for (int i = 0, count = fileList.Count; i < count; i++)
		{
			// For example, a file named Click.wav gives the line "\tClick,"; files in subfolders
			// are not listed.
			string fileName = Path.GetFileNameWithoutExtension(fileList[i]);
			sb.AppendLine("\t" + fileName + ",");
		}
	}
}
