/*
 * Plays sprite-sheet animation from a JSON atlas: Start parses the frame rectangles and sheet
 * size, and Fl_Animation maps the current frame to UV offset and scale on every Renderer or
 * RawImage in ImageObjs, then steps the frame index. Frames run either through InvokeRepeating at
 * fps (AdvancePlayAnimation, behind the play, toggle and replay methods) or from Update using time
 * or changeindex (PlayUpdateAnimation). contmin and contmax bound the active clip, and start,
 * finish and chosen-frame UnityEvents fire as the index moves. The me-prefixed methods return this
 * for chaining; Start must run before any frame is drawn.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine.Events;

public class fl_sprite_json : MonoBehaviour {
	
	//menu
	public TextAsset jsons;
	public Texture2D jsontexture;
	public Transform[] ImageObjs;
	public bool InitOnStart = true;
	public bool animateOnStart = true;
	public bool enableTransform;
	public bool enableScalse;
	public float scalValue = 1f;
	/// <summary>
	/// Sheet size in pixels, used to turn each frame rectangle into UV fractions.
	/// </summary>
	private float TextureWidth;
	private float TextureHeight;

	//animation
	public bool EnableUpdateAnimation;
	public bool animateUpdate = false;
	public float fps = 24f;
	public bool playonce = false;
	public bool pingpong = false;
	public bool reverse = false;
	public bool randomfps = false;
	public Vector2 randfps;
	public bool randomframe = false;
	public bool randomclip = false;
	public int startframe = 0;
	public int startclip = -1;
	/// <summary>
	/// Each entry is a clip: x is its first frame and y its last, inclusive.
	/// </summary>
	public List<Vector2> clips;
	/// <summary>
	/// Direction used only in pingpong mode; reverse drives the non-pingpong direction.
	/// </summary>
	bool isReverse;
	
	//update animation
	float x;
	float y;
	float width;
	float height;
	float frameX;
	float frameY;
	/// <summary>
	/// Active frame range: contmin is the first frame, contmax one past the last.
	/// </summary>
	int contmax;
	int contmin;
	int lastindex;
	int newindex;
	/// <summary>
	/// Frame shown by Update-driven playback when animateUpdate is false; clamped into the active
	/// clip.
	/// </summary>
	public float changeindex;
	float randex;
	public int index;
	public int FramCount;
	public UnityEvent mOnStartEvent;
	public UnityEvent mOnFinishedEvent;
	/// <summary>
	/// Working copy of forwardFrame that the setters override; the event fires only while this is
	/// above zero.
	/// </summary>
	private int tempforwardFrame = 0;
	public int forwardFrame = 0;
	public UnityEvent mOnForwardFrameEvent;
	
	private int tempbackwardFrame = 0;
	public int backwardFrame = 0;
	public UnityEvent mOnBackwardFrameEvent;

	JSONObject json;

	void Start () {


		// Copy the inspector frames into the working fields so later overrides leave forwardFrame
		// and backwardFrame untouched.
		tempbackwardFrame = backwardFrame;
		tempforwardFrame = forwardFrame;
		json = JSONObject.Parse(jsons.text);
		
		TextureWidth = (float)json.GetObject("meta").GetObject("size").GetNumber("w");
		TextureHeight = (float)json.GetObject("meta").GetObject("size").GetNumber("h");
		FramCount = json.GetArray("frames").Length;

		if(animateOnStart)
		{
			animateUpdate = false;
			EnableUpdateAnimation = false;
			playAnimation();
		}
		else
		{
			setrandomClip();
			setrandomFrame();
			if(InitOnStart) Fl_Animation();
		}
		
		// Reached with animateUpdate still set only when animateOnStart is false, since that
		// branch clears it.
		if (animateUpdate) {
			PlayUpdateAnimation();
		}
	}
	
	void Update () {
		if (EnableUpdateAnimation) {
			UpdateAnimation();
		}
	}

	void setrandomClip()
	{
		
		// With no clips the whole sheet is one clip.
		if(clips.Count == 0)
		{
			contmax = FramCount;
			contmin = 0;
			startclip = 0;
		}else{
			if(randomclip)
			{
				startclip = Random.Range(0,clips.Count);
			}else{
				startclip  = Mathf.Clamp(startclip, 0, clips.Count-1);
			}
			// Example: clip (3, 7) with 20 frames gives contmin 3 and contmax 8; a y of 25 would
			// clamp contmax to 20.
			contmax = (int) Mathf.Clamp(clips[startclip].y+1, 0, FramCount);
			contmin = (int) clips[startclip].x;
		}
	}
	
	/// <summary>
	/// Drops every listener and restores the event frames to the inspector values.
	/// </summary>
	public void ResetAllEventLisner ()
	{
	
		Clear();




		tempbackwardFrame = backwardFrame;
		tempforwardFrame = forwardFrame;
	}
	
	#region UnityEvent
	
	public fl_sprite_json Clear ()
	{
		mOnStartEvent.RemoveAllListeners();
		mOnFinishedEvent.RemoveAllListeners();
		mOnForwardFrameEvent.RemoveAllListeners();
		mOnBackwardFrameEvent.RemoveAllListeners();
        
		return this;
	}
	
	public fl_sprite_json meOnstart (UnityAction ua)
	{
		// Each me-On method replaces any existing listener rather than adding one.
		mOnStartEvent.RemoveAllListeners();
		mOnStartEvent.AddListener(ua);
		return this;
	}
	
	public fl_sprite_json meOnFinished (UnityAction ua)
	{
		mOnFinishedEvent.RemoveAllListeners();
		mOnFinishedEvent.AddListener(ua);
		return this;
	}
	
	public fl_sprite_json meOnForwardFrame (UnityAction ua, int frm = -1)
	{
		// frm applies only when positive, so the default -1 keeps the current event frame.
		if(frm > 0)
		{
			tempforwardFrame = frm;
		}

		mOnForwardFrameEvent.RemoveAllListeners();
		mOnForwardFrameEvent.AddListener(ua);
		return this;
	}
	
	public fl_sprite_json meOnBackwardFrame (UnityAction ua, int frm = -1)
	{
		if(frm > 0)
		{
			tempbackwardFrame = frm;
		}
		mOnBackwardFrameEvent.RemoveAllListeners();
		mOnBackwardFrameEvent.AddListener(ua);
		return this;
	}
	
	#endregion UnityEvent
	
	void setrandomFrame()
	{
		if(randomframe){
			// The integer Random.Range excludes its maximum, so the index stays within contmin to
			// contmax - 1.
			index = Random.Range(contmin,contmax);
		}else{
			index = Mathf.Clamp(startframe, contmin, contmax - 1);
		}
	}
	
	void setrandomFps(float fp)
	{
		// Equal bounds fall back to fp instead of a random rate.
		if(randomfps && randfps.x != randfps.y)
		{
			fps = Random.Range(randfps.x,randfps.y);
		}else{
			fps = fp;
		}
	}

	void UpdateAnimation()
	{
		if (animateUpdate) {
			// Example: Time.time 2.5, fps 24 and randex 0 give 60; for clip 3 to 7 that becomes 60
			// % 5 + 3 = 3.
			index = (int)(Time.time * fps + randex);
			index = index % (contmax - contmin) + contmin;
			newindex = index;
		}else{
			changeindex = Mathf.Clamp(changeindex, contmin, contmax-1);
			index = (int)changeindex;
			newindex = index;
		}
		// Redraw only when the frame changed; the step Fl_Animation makes is overwritten on the
		// next Update.
		if(newindex != lastindex)
		{
			lastindex = index;
			Fl_Animation();
		}
	}
	
	

	public fl_sprite_json meSetPlayOnce (bool ponce)
	{
		playonce = ponce;
		
		return this;
	}
	
	public void SetPlayOnce (bool ponce)
	{
		playonce = ponce;
	}
	
	public fl_sprite_json meSetFps (float fp)
	{
		fps = fp;
		
		return this;
	}
	
	public fl_sprite_json meSetforwardEventFrame (int frm)
	{
		tempforwardFrame = frm;
		
		return this;
	}
	
	public fl_sprite_json meSetBackwardEventFrame (int frm)
	{
		tempbackwardFrame = frm;
		
		return this;
	}
	
	public void SetFps (float fp)
	{
		fps = fp;
	}


	public fl_sprite_json mePlayClip (int clipnum)
	{
		PlayClip(clipnum);
		return this;
	}

	public void PlayClip (int clipnum)
	{
		// clips[clipnum] must exist; playAnimation then recomputes the range through
		// setrandomClip, which may pick another clip if randomclip is set.
		startclip = clipnum;
		contmax = (int) Mathf.Clamp(clips[startclip].y+1, 0, FramCount);
		contmin = (int) clips[startclip].x;
		playAnimation();
	}
	
	public fl_sprite_json mePlayForward ()
	{
		PlayForward();
		return this;
	}
	
	public fl_sprite_json mePlayForward (int _startclip)
	{
		Debug.LogWarning("ClearallEvent");
		PlayForward(_startclip);
		return this;
	}
	
	public void PlayForwardNGUI ()
	{
		PlayForward();
	}

	
	public void PlayForward ()
	{
		// Restarts forward from the current frame, passed in as the start frame; an index of
		// contmax, left by a finished forward play-once run, makes this do nothing.
		if (index < contmax) {
			AdvancePlayAnimation(playonce, index, startclip, randomfps, fps, pingpong, false, randomframe, randomclip);
		}
	}
	
	public void PlayForward (int _startclip)
	{
		if (index < contmax) {
			AdvancePlayAnimation(playonce, index, _startclip, randomfps, fps, pingpong, false, randomframe, randomclip);
		}
	}
	
	public fl_sprite_json mePlayBackward ()
	{
		PlayBackward();
		return this;
	}
	
	public fl_sprite_json mePlayBackward (int _startclip)
	{
		PlayBackward(_startclip);
		return this;
	}
	
	public void PlayBackwardNGUI ()
	{
		PlayBackward();
	}

	
	public void PlayBackward ()
	{
		// Starts one frame back because the current frame is already shown; it needs index - 1
		// above contmin, so from contmin + 1 or lower nothing happens.
		if (index - 1 > contmin) {
			AdvancePlayAnimation(playonce, index - 1, startclip, randomfps, fps, pingpong, true, randomframe, randomclip);
		}
	}
	
	public void PlayBackward (int _startclip)
	{
		if (index - 1 > contmin) {
			AdvancePlayAnimation(playonce, index - 1, _startclip, randomfps, fps, pingpong, true, randomframe, randomclip);
		}
	}
	
	public fl_sprite_json meTogglePlay  ()
	{
		TogglePlay();
		return this;
	}
	public fl_sprite_json meTogglePlay  (int _startclip)
	{
		TogglePlay( _startclip);
		return this;
	}
	public void TogglePlayNGUI  ()
	{
		TogglePlay();
	}

	public void TogglePlay  ()
	{
		// At the clip end play backward, near the start play forward, and otherwise run opposite
		// to the direction reverse records.
		setrandomClip();
		if(index >= contmax-1){
			PlayBackward();
		}
		else if(index <= contmin+1){
			PlayForward();
		}else{
			if(reverse){
				PlayForward();
			}else{
				PlayBackward();
			}
		}
	}
	
	public void TogglePlay  (int _startclip)
	{
		startclip = _startclip;
		setrandomClip();
		if(index >= contmax-1){
			PlayBackward(_startclip);
		}else if(index <= contmin){
			PlayForward(_startclip);
		}else{
			if(reverse){
				PlayForward(_startclip);
			}else{
				PlayBackward(_startclip);
			}
		}
	}

	public fl_sprite_json meRePlay  ()
	{
		// Replays the clip from its first frame forward, whatever an earlier forward or backward
		// play left in startframe and reverse.
		startframe = contmin;
		reverse = false;
		SetNumberTo(contmin);
		mePlayAnimation();
		return this;
	}
	
	public fl_sprite_json meRePlay (int _startclip)
	{
		startclip = _startclip;
		contmax = (int) Mathf.Clamp(clips[startclip].y+1, 0, FramCount);
		contmin = (int) clips[startclip].x;
		startframe = contmin;
		reverse = false;
		SetNumberTo(contmin);
		mePlayAnimation();
		return this;
	}
	
	public void RePlayNGUI  ()
	{
		RePlay();
	}
	
	public void RePlay  ()
	{
		startframe = contmin;
		reverse = false;
		SetNumberTo(contmin);
		// setrandomFrame inside playAnimation resets index to startframe, so playback begins at
		// contmin (unless randomframe is set) even though SetNumberTo already stepped past it.
		playAnimation();
	}
	
	public void RePlay (int _startclip)
	{
		startclip = _startclip;
		contmax = (int) Mathf.Clamp(clips[startclip].y+1, 0, FramCount);
		contmin = (int) clips[startclip].x;
		startframe = contmin;
		reverse = false;
		SetNumberTo(contmin);
		playAnimation();
	}
	
	public fl_sprite_json mePlayAnimation ()
	{
		AdvancePlayAnimation( playonce, startframe, startclip, randomfps,  fps, pingpong, reverse, randomframe, randomclip);
		return this;
	}
	
	
	
	public void playAnimation ()
	{
		AdvancePlayAnimation(playonce, startframe, startclip, randomfps, fps, pingpong, reverse, randomframe, randomclip);
	}
	
	
	/// <summary>
	/// Cancels any running playback, stores every setting, then picks fps, clip and start frame
	/// before scheduling Fl_Animation every 1/fps seconds starting now; fps 24 gives about 0.042 s
	/// per frame. Update-driven playback is switched off.
	/// </summary>
	public fl_sprite_json AdvancePlayAnimation (bool _playonce, int _startframe, int _startclip, bool _randomfps,  float _fps, bool _pingpong , bool _reverse, bool _randomframe, bool _randomclip)
	{
		stopAnimation();
		startframe = _startframe;
		startclip = _startclip;
		randomfps = _randomfps;
		animateUpdate = false;
		EnableUpdateAnimation = false;
		playonce = _playonce;
		fps = _fps;
		pingpong = _pingpong;
		reverse = _reverse;
		randomframe = _randomframe;
		randomclip = _randomclip;
		
		setrandomFps(_fps);
		// The clip must be chosen before the frame, since setrandomFrame clamps to contmin and
		// contmax.
		setrandomClip();
		setrandomFrame();
		InvokeRepeating("Fl_Animation", 0.0f, 1/fps);
		return this;
	}
	
	public fl_sprite_json meStopAnimation ()
	{
		stopAnimation();
		return this;
	}
	
	public void stopAnimation ()
	{
		CancelInvoke("Fl_Animation");
	}
	
	/// <summary>
	/// Moves playback from InvokeRepeating to Update; randex is the time-based offset, taken from
	/// startframe unless randomframe is set.
	/// </summary>
	public void PlayUpdateAnimation()
	{
		CancelInvoke("Fl_Animation");
		if(randomframe){
			randex = Random.Range(contmin,contmax);
		}else{
			randex = startframe;
		}
		

		setrandomFps(fps);
		setrandomClip();
		setrandomFrame();
		animateUpdate = true;
		EnableUpdateAnimation = true;
	}
	
	public fl_sprite_json meSetToForwardEnd ()
	{
		SetNumberTo(contmax-1);
		reverse = true;
		
		return this;
	}
	
	public fl_sprite_json meSetToBackwardEnd ()
	{
		reverse = false;
		SetNumberTo(contmin);


		return this;
	}
	
	public fl_sprite_json meSetNumberTo (int i)
	{
		SetNumberTo(i);
		
		return this;
	}
	
	/// <summary>
	/// Stops playback and draws frame i; Fl_Animation then steps the index, so afterwards it points
	/// at the next frame in the current direction.
	/// </summary>
	public void SetNumberTo (int i)
	{
		stopAnimation();
		index = i;
		Fl_Animation();
	}

	/// <summary>
	/// Draws the frame at index, then advances index one step and fires any frame, start or finish
	/// event; index must lie within the frames array.
	/// </summary>
	void Fl_Animation()
	{	
		
		x = (float)json.GetArray("frames")[index].Obj.GetObject("frame").GetNumber("x");
		y = (float)json.GetArray("frames")[index].Obj.GetObject("frame").GetNumber("y");
		
		width = (float)json.GetArray("frames")[index].Obj.GetObject("frame").GetNumber("w");
		height = (float)json.GetArray("frames")[index].Obj.GetObject("frame").GetNumber("h");
		
		// If spriteSourceSize can't be read, the position offset falls back to zero.
		try {
			frameX = (float)json.GetArray("frames")[index].Obj.GetObject("spriteSourceSize").GetNumber("x");
			frameY = -(float)json.GetArray("frames")[index].Obj.GetObject("spriteSourceSize").GetNumber("y");
		} catch {
			frameX = 0f;
			frameY = 0f;
		}
		
		// The 0.008 floor keeps the UV scale from collapsing to zero for tiny or empty frames.
		float frameSX = Mathf.Clamp((width / TextureWidth), 0.008f, 1);
		float frameSY = Mathf.Clamp((height/ TextureHeight), 0.008f, 1);
		
		Vector2 frameS = new Vector2(frameSX,frameSY);
		
		float frameOX = (x / TextureWidth); 
		// V is flipped because the frame's y counts from the top: y 0 and height 128 on a 512
		// sheet give 1 - 128/512 = 0.75.
		float frameOY = 1 - ((y + height) / TextureHeight);
		
		Vector2 frameO = new Vector2(frameOX, frameOY);
		
		foreach (Transform imgobj in ImageObjs) {
			if(imgobj != null && imgobj.GetComponent<Renderer> ()){
				// Renderer objects scale pixels by scalValue/300 into local units; RawImage
				// objects below use pixels times scalValue.
				float objX = frameX * scalValue/300;
				float objY = frameY * scalValue/300;
				float sclX = Mathf.Clamp(width * scalValue/300, 0.0001f, float.PositiveInfinity);
				float sclY = Mathf.Clamp(height * scalValue/300, 0.0001f, float.PositiveInfinity);
				
				// A texture already on the material is kept; jsontexture fills only an empty slot.
				if(imgobj.GetComponent<Renderer> ().material.mainTexture == null)
				{
					imgobj.GetComponent<Renderer> ().material.mainTexture = jsontexture;
				}
				imgobj.GetComponent<Renderer> ().material.SetTextureOffset ("_MainTex", frameO);
				imgobj.GetComponent<Renderer> ().material.SetTextureScale  ("_MainTex", frameS);
				
				// The normal map gets the same window so it stays aligned with the colour frame.
				imgobj.GetComponent<Renderer> ().material.SetTextureOffset ("_BumpMap", frameO);
				imgobj.GetComponent<Renderer> ().material.SetTextureScale  ("_BumpMap", frameS);
				
				if(enableTransform) imgobj.localPosition = new Vector3 (objX, objY, 0);
				if(enableScalse) imgobj.localScale = new Vector3 (sclX, sclY,1);
			}
			else if(imgobj != null && imgobj.GetComponent<UnityEngine.UI.RawImage> ())
			{
				if(imgobj.GetComponent<UnityEngine.UI.RawImage>().texture == null)
				{
					imgobj.GetComponent<UnityEngine.UI.RawImage>().texture = jsontexture;
				}
				imgobj.GetComponent<UnityEngine.UI.RawImage>().uvRect = new Rect(frameOX,frameOY,frameSX,frameSY);
				if(enableTransform) imgobj.GetComponent<RectTransform>().anchoredPosition = new Vector2 (frameX * scalValue, frameY * scalValue);
				if(enableScalse) imgobj.GetComponent<RectTransform>().sizeDelta = new Vector2 (width * scalValue, height * scalValue);
			}
		}
		
		if (pingpong)
		{
			
			// In play-once pingpong the finish event fires on returning to contmin after a
			// backward leg; the first arrival at contmin only sets the direction forward.
			if(playonce)
			{
				if(index == contmin)
				{
					if(isReverse)
					{
						stopAnimation();
						if(mOnFinishedEvent != null)
						{
							mOnFinishedEvent.Invoke();
						}
					}
					
					isReverse = false; 
				}
			}else{
				if (index == contmin) {
					isReverse = false; 
				}
			}
			
			// The turn at the last frame happens before the step, so the next frame drawn is
			// contmax - 2.
			if (index == contmax-1) {
				isReverse = true; 
			}
			
			if(!isReverse)
			{
				if(tempforwardFrame > 0 && index == tempforwardFrame)
				{
					if(mOnForwardFrameEvent != null)
					{
						mOnForwardFrameEvent.Invoke();
					}
				}
				
				index++;
			}else
			{
				if(tempbackwardFrame > 0 && index == tempbackwardFrame)
				{
					if(mOnBackwardFrameEvent != null)
					{
						mOnBackwardFrameEvent.Invoke();
					}
				}
				
				index--;
			}
		}else {
			
			if(reverse)
			{
				if(tempbackwardFrame > 0 && index == tempbackwardFrame)
				{
					if(mOnBackwardFrameEvent != null)
					{
						mOnBackwardFrameEvent.Invoke();
					}
				}
				
				index--;
				
				// Stepping below contmin either stops and fires mOnStartEvent for play-once, or
				// wraps to the last frame.
				if(index == contmin-1){
					if(playonce)
					{
						stopAnimation();
						if(mOnStartEvent != null)
						{
							mOnStartEvent.Invoke();
						}
					}else{
						index = contmax-1;
					}
				}
			}else{
				if(tempforwardFrame > 0 && index == tempforwardFrame)
				{
					if(mOnForwardFrameEvent != null)
					{
						mOnForwardFrameEvent.Invoke();
					}
				}
				
				index++;
				
				// Passing the last frame either stops and fires mOnFinishedEvent for play-once,
				// leaving index at contmax, or wraps to contmin.
				if(index == contmax){
					if(playonce)
					{
						stopAnimation();
						if(mOnFinishedEvent != null)
						{
							mOnFinishedEvent.Invoke();
						}
					}else{
						index = contmin;
					}
				}
			}
		}
	}
}
