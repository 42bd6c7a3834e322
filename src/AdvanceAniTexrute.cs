/*
 * Animates a grid texture sheet by moving the UV offset and scale of a Renderer material or the
 * uvRect of a RawImage to one cell at a time. Playback runs either on a repeating timer that calls
 * Fl_Animation at 1/fps, or from Update, which derives the cell from Time.time or from
 * changeindex. setrandomClip must run before setrandomFrame, because the frame is clamped to the
 * range [contmin, contmax) that the clip sets. Play modes are loop, reverse, ping-pong and
 * play-once, and play-once raises OnFinished when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdvanceAniTexrute : MonoBehaviour {

    /// <summary>
    /// colNumber and rowNumber shift every cell by whole columns and rows, and totalCells caps the
    /// frame range.
    /// </summary>
    public int colCount = 4,
                rowCount = 4,
                rowNumber,
                colNumber, 
                totalCells = 4;

    public bool EnableUpdateAnimation = false;
    public bool animateOnStart = true;
    public bool animateUpdate = false;
    public bool playonce;
    public bool pingpong;

    public bool reverse;
    public bool randomfps;
    public Vector2 randfps;
    public bool randomframe;
    public bool randomclip;
    public float fps = 24f;
    public int startframe = 0,startclip=0;
    /// <summary>
    /// Each clip's x is its first cell and y its last cell inclusive, so (4,7) gives contmin 4 and
    /// contmax 8.
    /// </summary>
    public List<Vector2> clips;


    bool isReverse = false;
    int contmax;
    int contmin;
    int lastindex;
    int newindex;
    /// <summary>
    /// Read only when Update runs with animateUpdate false, as a manually set frame that is clamped
    /// into the clip range.
    /// </summary>
    public float changeindex;
    /// <summary>
    /// Phase offset added to Time.time * fps, so objects started together can show different
    /// frames.
    /// </summary>
    float randex = 0;
    public int index = 0;

	 
	/// <summary>
	/// When not animating on start, shows a single chosen frame. animateOnStart also clears
	/// animateUpdate, so the later update-mode start runs only when animateOnStart is off.
	/// </summary>
	void Start () {
        if (animateOnStart)
        {
			animateUpdate=false;
			EnableUpdateAnimation = false;
            playAnimation();
        }
        else
        {
            setrandomClip();
            setrandomFrame();
            Fl_Animation();
        }
        if (animateUpdate)
        {
            PlayUpdateAnimation();
            
        }
       
    }

	void Update ()
    {
        if (EnableUpdateAnimation)
        {
            UpdateAnimation();
        }
    }

    private void setrandomClip()
    {
        if (clips.Count == 0)
        {
            contmax = totalCells;
            contmin = 0 ;
            startclip = 0;
            return;
        }
        else
        {
            if (randomclip)
                startclip = UnityEngine.Random.Range(0, clips.Count);
            else
                startclip = Mathf.Clamp(startclip, 0, clips.Count - 1);

            // contmax is exclusive, so the inclusive end is raised by one and capped at
            // totalCells.
            contmax = (int)Mathf.Clamp(clips[startclip].y + 1, 0, totalCells);
            contmin = (int)clips[startclip].x;
        }

    }
    private void setrandomFrame()
    {
        if (randomframe)
            index = UnityEngine.Random.Range(contmin, contmax);
        else
            index = Mathf.Clamp(startframe, contmin, contmax - 1);
    }

    private void setrandomFps(float fp)
    {
        
        // Equal bounds skip the random pick and use the given value.
        if (randomfps && randfps.x!=randfps.y)
            fps = UnityEngine.Random.Range(randfps.x, randfps.y);
        else
            fps = fp;
    }

    private void UpdateAnimation()
    {
        if (animateUpdate)
        {
            index = (int)((Time.time * fps+randex));
            // Wraps into the clip. With fps 10, time 2.35, randex 3 and range 4..8, (int)26.5 =
            // 26, 26 % 4 = 2, plus 4 gives 6.
            index = index % (contmax-contmin) + contmin;
            newindex =index;
        }
        else
        {
            changeindex = Mathf.Clamp(changeindex, contmin, contmax-1);
            index = (int)changeindex;
            newindex = index;
        }

        // The UVs are re-applied only when the cell changes, not on every frame.
        if (newindex != lastindex)
        {
            lastindex = index;
            Fl_Animation();
        }

    }

    public void playClip(int clipnum) {
        AdvancePlayAnimation(playonce, startframe, clipnum, randomfps, fps, pingpong, reverse, randomframe, randomclip);
    }

    public void playAnimation()
    {
		AdvancePlayAnimation(playonce,startframe,startclip,randomfps,fps,pingpong,reverse,randomframe,randomclip);
		
    }
    public void AdvancePlayAnimation(bool _playonce,int _startframe,int _startclip
		,bool _randomfps,float _fps,bool _pingpong,bool _reverse
		,bool _randomframe,bool _randomclip)

    { 
        // Cancels any running repeat first, so two timers never drive the same object.
        stopAnimation();
        startframe = _startframe;
        startclip = _startclip;
        randomfps = _randomfps;

		animateUpdate = false;
		EnableUpdateAnimation = false;
		
        playonce=_playonce;
        fps = _fps;
        pingpong = _pingpong;
        reverse = _reverse;
        randomframe = _randomframe;
		randomclip=_randomclip;
        setrandomFps(_fps);
        setrandomClip();
        setrandomFrame();
        // The interval uses fps after setrandomFps may have replaced it. Each tick shows the
        // current index and then advances it, so the first tick shows the start frame.
        InvokeRepeating("Fl_Animation", 0f, (1f / fps));
    }


    public void stopAnimation()
    {
        CancelInvoke("Fl_Animation");
		animateUpdate = false;
		EnableUpdateAnimation = false;
    }


	public void PlayUpdateAnimation()
    {
        // Switches from timer-driven to Update-driven playback.
        CancelInvoke("Fl_Animation");
        if (randomframe)
        {
            randex = UnityEngine.Random.Range(contmin, contmax);
        }
        else
        {
            randex = startframe;
        }
        setrandomFps(fps);
        setrandomClip();
        setrandomFrame();
		animateUpdate =true;
        EnableUpdateAnimation = true;
    }

    public void SetNumberTo(int i) {
		stopAnimation();
        index = i;
        Fl_Animation();
	}

    private void Fl_Animation()
    {
        float normalizedWidth = 1f / colCount;
        float normalizedHeight = 1f / rowCount;
        Vector2 textScale = new Vector2(normalizedWidth, normalizedHeight);
		int u = index % (colCount);
		// v counts rows from the top of the sheet.
		int v = index / colCount;

        float offsetx = (u+ colNumber) * textScale.x;
		// The row is flipped because UV y grows upward. With a 4x4 grid and index 6, u=2 and v=1,
		// giving offset (0.5, 0.5).
		float offsety = 1.0f - textScale.y -(v+ rowNumber) * textScale.y;
        Vector2 textOffset = new Vector2(offsetx, offsety);
		 

		// When both a Renderer and a RawImage are present, the Renderer is used.
		if (GetComponent<Renderer>())
        {
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", textOffset);
            GetComponent<Renderer>().material.SetTextureScale("_MainTex", textScale);
        }
		else if (GetComponent<RawImage>())
        {
            GetComponent<RawImage>().uvRect=new Rect (offsetx, offsety, normalizedWidth, normalizedHeight);
        }

        // Ping-pong ignores the reverse flag. It turns back at contmax-1, and in play-once mode it
        // stops at contmin only after having reversed.
        if (pingpong)
        {
            if (playonce)
            {
                if (index == contmin) {

                    if (isReverse) {
                        stopAnimation();
                        if(OnFinished!=null)
						OnFinished.Invoke();
                    }

					isReverse = false;
					
                }

            }
            else
            {
                if (index == contmin)
                    isReverse = false;
            }

            if (index == contmax-1)
				isReverse = true;

			if (!isReverse)
				index++;
			else
				index--;
        }
        else
        {
            if (reverse)
            {
                index--;
                // Reverse playback wraps to the last cell and never stops, even in play-once mode.
                if (index == contmin-1)
                    index = contmax-1;
            }
            else
            {
                index++;
                if (index == contmax)
                {
                    index = contmin;
                    // Play-once stops after the last cell is shown, with index already reset to
                    // contmin.
                    if (playonce)
                    {
                        stopAnimation();
                        
						if(OnFinished!=null)
						OnFinished.Invoke();
					}

                }
            }
        }
    }
	 	
    public UnityEvent OnFinished,OnStart;
}
