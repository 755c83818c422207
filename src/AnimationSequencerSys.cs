/*
 * Plays an ordered list of scripted steps (animations, still images, triggers, videos, sounds,
 * camera moves, fades and waits) on one Unity object. Launch resets the cursor and schedules
 * RefreshFrame by name every 0.01 s. Each RefreshFrame call runs HandleItem on the current step,
 * which moves curIndex forward when the step is done and uses curIteration as that step's phase
 * counter. Steps that finish at once make RefreshFrame recurse, so several can run in one tick, up
 * to maxIterationCount. Saving and player movement can be blocked while playing and are restored
 * once curIndex leaves the array; holding the skip key long enough jumps to the end but still
 * applies the state-changing steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationSequencerSys : MonoBehaviour {
  [System.Serializable]
  public class SeqItem {
    public enum ItmType { AnimationName, StillFrame,
      Trigger, MovieSequence, Audio, CameraTarget, WaitMultiDialog,
      Activate, Disable, BlindfoldFade, Zoom, StillFrameWithoutFade,
      StillFrameDuringDialog, MuteMusic, UnmuteMusic,
      StraightFadeIn, StraightFadeOut, WaitFrames
    }

    public ItmType itemType;
    // Used for "animationname", "still frame", "trigger" and "movie sequence"
    public string meta;
    /// <summary>
    /// Seconds for still frames, fades and zooms (0 on a Zoom means reset); for WaitFrames it is a
    /// count of HandleItem calls instead.
    /// </summary>
    public float duration = 1;
    /// <summary>
    /// Object acted on by Trigger, Activate and Disable, followed by CameraTarget, or holding the
    /// Trigger_MultiDialog that WaitMultiDialog and StillFrameDuringDialog wait on.
    /// </summary>
    public GameObject triggerTarget;
  } // SeqItem

  /// <summary>
  /// Looked up on this same GameObject in Start, and again in Launch if still missing.
  /// </summary>
  AnimationSystem aniSys;

  // AnimationName:
  // meta (key)
  // StillFrame:
  // meta (filename), duration
  // Trigger:
  // meta (trigger name), triggerTarget

  public SeqItem[] sequence;
  /// <summary>
  /// Index of the running step; -1 means idle, and any value outside the array makes the next
  /// RefreshFrame run the end-of-sequence cleanup.
  /// </summary>
  int curIndex = -1;
  /// <summary>
  /// Phase of the current step; 0 means not started or just finished, which RefreshFrame reads as
  /// permission to handle the next step in the same tick.
  /// </summary>
  int curIteration = 0;

  /// <summary>
  /// Stays false while a skip key that was already held at Launch is still down, so that press
  /// cannot count as a skip.
  /// </summary>
  bool skipHasBeenUp = true;

  /// <summary>
  /// Whether movement was on before AllowMovement(false) turned it off; it is restored from here
  /// and cleared when the sequence ends.
  /// </summary>
  bool oldMovementAllowed = false;
  public bool startOnStart = true;
  public bool disableSavingAndLoadingDuringExecution = true;
  public bool disableMovementDuringExecution = true;
  public bool allowSkipping = true;

  /// <summary>
  /// Floor recorded when the camera first moves to a step's own target; a later CameraTarget step
  /// without a target switches back to it and clears it.
  /// </summary>
  string oldFloor = string.Empty;

  /// <summary>
  /// Time.time when the current timed still-frame step began.
  /// </summary>
  float stillStartTime;
  /// <summary>
  /// Set in a StillFrame step's setup when a neighbouring step also shows a still image, which
  /// switches the step to a crossfade.
  /// </summary>
  bool previousIsStill;
  bool nextIsStill;

  /// <summary>
  /// Cap on how many steps one RefreshFrame tick may chain through recursion.
  /// </summary>
  int maxIterationCount = 20;
  void Start () {
    aniSys = GetComponent<AnimationSystem>();
    if (startOnStart) {
      Launch();
    }
  }

  /// <summary>
  /// Starts or restarts playback from step 0, blocking saving and movement as configured. It also
  /// shows the skip prompt when skipping is allowed and the list is not empty.
  /// </summary>
  public void Launch () {
    Debug.Log("AnimationSequencerSys: Launch @" + gameObject, gameObject);

    if (TargetingMgr.GetInstance()) {
      TargetingMgr.GetInstance().RegisterAniSeqSys(this);
    }

    if (!aniSys) {
      aniSys = GetComponent<AnimationSystem>();
    }
    if (aniSys) {
      aniSys.Stop();
    }

    curIndex = 0;
    curIteration = 0;
    oldFloor = string.Empty;

    stillStartTime = 0;
    previousIsStill = false;
    nextIsStill = false;

    if (InputManager.GetInstance()) {
      // A skip key already held now must be released before it can skip this sequence.
      skipHasBeenUp = !InputManager.GetInstance().GetSkipKeyDownHold();
    } else {
      skipHasBeenUp = true;
    }

    if (disableSavingAndLoadingDuringExecution) {
      if (SavingManager.GetInstance()) {
        SavingManager.GetInstance().AllowSaving = false;
      }
    }

    AllowMovement(false);
    // Drives the whole sequence; CancelInvoke in RefreshFrame's end branch is what stops it.
    InvokeRepeating("RefreshFrame", 0.0f, 0.01f);

    if (allowSkipping && sequence.Length > 0 && MessageMgr.GetInstance()) {
      MessageMgr.GetInstance().ShowSkipMessage();
    }
  }

  /// <summary>
  /// True only between Launch and the end or cancel of the sequence.
  /// </summary>
  public bool IsPlaying {
    get { return curIndex >= 0 && curIndex < sequence.Length; }
  }

  /// <summary>
  /// With false, turns movement off and records that it was on; with true, restores the recorded
  /// value. Example: movement on, AllowMovement(false) saves true and disables it, and
  /// AllowMovement(true) enables it again. If movement was already off, nothing is saved and
  /// restoring leaves it off. Nothing happens when the option is off, when there is no Movement, or
  /// when a scene configurator forbids movement.
  /// </summary>
  void AllowMovement (bool mode) {
    if (!disableMovementDuringExecution) {
      return;
    }
    if (!Movement.GetInstance()) {
      return;
    }
    SetupActivation_Configurator configurator = FindObjectOfType<SetupActivation_Configurator>();
    if (configurator && !configurator.allowMovement) {
      return;
    }
    if (mode) {
      Movement.GetInstance().allowed = oldMovementAllowed;
    } else {
      if (Movement.GetInstance().allowed == true) {
        oldMovementAllowed = true;
        Movement.GetInstance().allowed = false;
      }
    }
  }

  /// <summary>
  /// Step kinds that may sit between two still frames without breaking the crossfade link between
  /// them.
  /// </summary>
  bool Overhoppable (int index) {
    switch (sequence[index].itemType) {
      case SeqItem.ItmType.Trigger:
      case SeqItem.ItmType.Audio:
      case SeqItem.ItmType.CameraTarget:
      case SeqItem.ItmType.Activate:
      case SeqItem.ItmType.Disable:
        return true;
      default:
        return false;
    }
  }
	
  /// <summary>
  /// Runs one tick of the step at curIndex. Finished steps increment curIndex and, for multi-tick
  /// steps, set curIteration back to 0; steps still waiting leave curIndex unchanged.
  /// </summary>
  void HandleItem () {
    switch (sequence[curIndex].itemType) {
      // Phase 0 starts the clip named by meta; phase 1 waits for the animation system to stop
      // playing. A missing clip or an inactive object skips the step.
      case SeqItem.ItmType.AnimationName:
        if (gameObject.activeInHierarchy) {
          if (curIteration == 0 && aniSys) {
            AnimationDBclip clip = aniSys.GetByKey(sequence[curIndex].meta);
            if (clip) {
              aniSys.Play(clip);
              curIteration = 1;
            } else {
              Debug.LogWarning("Couldn't get clip " + sequence[curIndex].meta);
              curIndex += 1;
            }
          } else {
            if (!aniSys.isPlaying) {
              curIteration = 0;
              curIndex += 1;
            }
          }
        } else {
          curIteration = 0;
          curIndex += 1;
        }
        break;

      // Shows an image from KillStills for duration seconds. When a neighbouring still exists, the
      // previous image stays underneath while the new one fades in. With an empty meta the step is
      // just a timed pause.
      case SeqItem.ItmType.StillFrame:
        if (FullMotionVideo.GetInstance()) {
          float fadeDuration = 0.5f;
          int blinkRate = 4;
          if (curIteration == 0) {
            previousIsStill = nextIsStill = false;

            // Looks at most two steps back and two forward, passing only Overhoppable steps.
            // Example: for [Still A, Trigger, Still B] at B, index 1 is a Trigger and is passed,
            // and index 0 is a still with an image, so previousIsStill is true and A is shown
            // underneath.
            int maxHops = 2;
            int previousApplicableIndex = -1;
            if (sequence[curIndex].meta != string.Empty) {
              for (int i = curIndex - 1; i >= Mathf.Max(0, curIndex - maxHops); i--) {
                if (sequence[i].itemType == SeqItem.ItmType.StillFrame && sequence[i].meta != string.Empty) {
                  previousApplicableIndex = i;
                  previousIsStill = true;
                  break;
                }
                if (!Overhoppable(i)) {
                  break;
                }
              }
              for (int i = curIndex + 1; i <= Mathf.Min(sequence.Length - 1, curIndex + maxHops); i++) {
                if (sequence[i].itemType == SeqItem.ItmType.StillFrame && sequence[i].meta != string.Empty) {
                  nextIsStill = true;
                  break;
                }
                if (!Overhoppable(i)) {
                  break;
                }
              }

              FullMotionVideo.GetInstance().underlyingStillFrameDisplay.gameObject.SetActive(previousIsStill);
              if (previousIsStill) {
                RawImage underlyingStillFrameDisplay = FullMotionVideo.GetInstance().underlyingStillFrameDisplay;
                if (underlyingStillFrameDisplay) {
                  if (previousApplicableIndex >= 0 && previousApplicableIndex < sequence.Length - 1) {
                    underlyingStillFrameDisplay.texture = (Texture)Resources.Load("KillStills/" + sequence[previousApplicableIndex].meta);
                  } else {
                    Debug.LogWarning(this + " previousApplicableIndex out of bounds at " + previousApplicableIndex + "/" + sequence.Length);
                  }
                }
              }

              RawImage display = FullMotionVideo.GetInstance().stillFrameDisplay;
              if (display) {
                display.gameObject.SetActive(true);
                display.texture = (Texture)Resources.Load("KillStills/" + sequence[curIndex].meta);
                // The new image starts fully transparent; the timed phases below set its alpha.
                display.color = new Color(1, 1, 1, 0);
              }
            }
            stillStartTime = Time.time;
            curIteration = 1;
          }
          if (curIteration == 1 || curIteration == 2) {
            float delayer = 0.0f;
            // Both uses of delayer add 0, so the timeline is: fadeInEnd is start plus 0.5 s after
            // a still, otherwise start; fadeOutStart adds duration; fadeOutEnd equals
            // fadeOutStart. Example: after a still, with start 10 and duration 3, the crossfade
            // runs until 10.5 and the image holds until 13.5.
            float fadeInEnd = stillStartTime + ((!previousIsStill) ? delayer : fadeDuration);
            float fadeOutStart = fadeInEnd + sequence[curIndex].duration;
            float fadeOutEnd = fadeOutStart + ((!nextIsStill) ? delayer : 0.0f);
            if (sequence[curIndex].meta == string.Empty) {
              fadeInEnd = stillStartTime;
              fadeOutStart = stillStartTime + sequence[curIndex].duration;
              fadeOutEnd = fadeOutStart;
            }
            // The underlying layer is hidden except while the crossfade below is running.
            FullMotionVideo.GetInstance().underlyingStillFrameDisplay.color = new Color(1, 1, 1, 0);
            if (Time.time < fadeInEnd) {
              if (sequence[curIndex].meta != string.Empty) {
                RawImage display = FullMotionVideo.GetInstance().stillFrameDisplay;
                if (!previousIsStill) {
                  if (curIteration == 1) {
                    BlindfoldFadeSys.GetInstance().StartFade(false);
                    curIteration = 2;
                  }
                  display.color = new Color(1, 1, 1, Time.time > stillStartTime + BlindfoldFadeSys.GetInstance().TotalDuration / 2 ? 1 : 0);
                } else {
                  // The crossfade shows the previous image opaque under the new one.
                  FullMotionVideo.GetInstance().underlyingStillFrameDisplay.color = new Color(1, 1, 1, 1);
                  // Alpha rises in blinkRate steps instead of smoothly. Example: 0.3 s in gives
                  // 0.3/0.5 = 0.6, times 4 is 2.4, rounded to 2, divided by 4 gives 0.5.
                  float alpha = Time.time - stillStartTime;
                  alpha = Mathf.Min(fadeDuration, alpha) / fadeDuration;
                  alpha = Mathf.Round(alpha * blinkRate) / blinkRate;
                  display.color = new Color(1, 1, 1, alpha);
                }
              }
            } else if (Time.time < fadeOutStart) {
              if (sequence[curIndex].meta != string.Empty) {
                RawImage display = FullMotionVideo.GetInstance().stillFrameDisplay;
                display.color = new Color(1, 1, 1, 1);
                // Going back to phase 1 lets the next timed phase start a fresh blindfold fade.
                curIteration = 1;
              }
            } else if (Time.time < fadeOutEnd) {
              if (sequence[curIndex].meta != string.Empty && !nextIsStill) {
                RawImage display = FullMotionVideo.GetInstance().stillFrameDisplay;
                if (curIteration == 1) {
                  BlindfoldFadeSys.GetInstance().StartFade(false);
                  curIteration = 2;
                }
                display.color = new Color(1, 1, 1, Time.time < fadeOutEnd - (delayer / 2) ? 1 : 0);
              }
            } else {
              // Finishing: the display is hidden. The previous image is unloaded, and this image
              // is unloaded only when no still follows. When a still follows, the texture is just
              // detached, because the next still step loads this same image again as its
              // underlying layer.
              if (sequence[curIndex].meta != string.Empty) {
                RawImage display = FullMotionVideo.GetInstance().stillFrameDisplay;
                if (display) {
                  if (nextIsStill) display.texture = null;
                  display.gameObject.SetActive(false);
                }
                if (previousIsStill) {
                  Resources.UnloadAsset(FullMotionVideo.GetInstance().underlyingStillFrameDisplay.texture);
                  FullMotionVideo.GetInstance().underlyingStillFrameDisplay.texture = null;
                }
                if (!nextIsStill) {
                  Resources.UnloadAsset(FullMotionVideo.GetInstance().stillFrameDisplay.texture);
                  FullMotionVideo.GetInstance().stillFrameDisplay.texture = null;
                }
              }
              curIteration = 0;
              curIndex += 1;
            }
          }
        } else {
          // Without a FullMotionVideo instance, still frames are skipped.
          curIndex += 1;
        }
        break;

      case SeqItem.ItmType.Trigger:
        // Movement is briefly restored while the trigger fires, then blocked again.
        AllowMovement(true);
        if (sequence[curIndex].triggerTarget) {
          TriggerHandler.FireTrigger(sequence[curIndex].triggerTarget, sequence[curIndex].meta, true, true);
        } else {
          TriggerHandler.FireTrigger(gameObject, sequence[curIndex].meta, true, true);
        }
        curIndex += 1;
        AllowMovement(false);
        break;

      case SeqItem.ItmType.MovieSequence:
        // Phase 1 only waits; the completion callback passed to PlaySequence advances the step.
        if (curIteration == 0) {
          if (FullMotionVideo.GetInstance()) {
            curIteration = 1;
            FullMotionVideo.GetInstance().PlaySequence(sequence[curIndex].meta, delegate {
              curIndex += 1;
              curIteration = 0;
            });
          }
        }
        break;

      case SeqItem.ItmType.Audio:
        if (AudioMgr.GetInstance()) {
          AudioMgr.GetInstance().PlaySound(sequence[curIndex].meta, false, 1f);
        }
        curIndex += 1;
        break;

      case SeqItem.ItmType.CameraTarget:
        // With no triggerTarget the camera goes back to the player's Movement object. Meta may
        // contain the space-separated words lerp (glide instead of snapping), samefloor (keep the
        // floor) and nofade (no fade on a floor change).
        GameObject targetObject = sequence[curIndex].triggerTarget;
        Transform cameraTarget = Movement.GetInstance().transform;
        bool hasOwnTarget = false;
        if (targetObject) {
          cameraTarget = targetObject.transform;
          hasOwnTarget = true;
        }
        
        string floor = string.Empty;
        if (cameraTarget) {
          bool lerp = false;
          bool sameFloor = false;
          bool noFade = false;
          string[] splitted = sequence[curIndex].meta.Split(' ');
          for (int k = 0; k < splitted.Length; k++) {
            if (splitted[k] == "lerp") {
              lerp = true;
            }
            if (splitted[k] == "samefloor") {
              sameFloor = true;
            }
            if (splitted[k] == "nofade") {
              noFade = true;
            }
          }

          StaticRoomBinding.GetInstance().activateByObject = cameraTarget;
          CameraFollowing.GetInstance().TargetAccessor = cameraTarget;

          if (cameraTarget == null) {
            CameraFollowing.GetInstance().ResetTemporaryTarget();
          }

          if (!lerp) {
            CameraFollowing.GetInstance().SetToReset();
            CameraFollowing.GetInstance().transform.position = CameraFollowing.GetInstance().TargetPosition;
          }

          // Floor choice: returning to the player restores oldFloor. A Route target uses its
          // current floor; otherwise the parent chain is climbed to the child of the object that
          // holds SetupActivation_Configurator. The result is empty when the target has no parent
          // or its direct parent holds the configurator, and an empty floor means no floor change.
          if (!sameFloor) {
            if (!hasOwnTarget) {
              floor = oldFloor;
              oldFloor = string.Empty;
            } else {
              if (oldFloor == string.Empty) {
                oldFloor = StaticRoomBinding.GetInstance().CurrentFloor;
              }
              
              Route routecheck = cameraTarget.GetComponent<Route>();
              if (routecheck) {
                floor = routecheck.currentFloor.name;
              } else {
                Transform floorEval = cameraTarget;
                while (floorEval.parent) {
                  if (floorEval.parent.GetComponent<SetupActivation_Configurator>()) {
                    floor = floorEval.name;
                    break;
                  }
                  floorEval = floorEval.parent;
                }
                if (floorEval == cameraTarget) {
                  floor = string.Empty;
                }
              }
            }
            if (floor != string.Empty) {
              StaticRoomBinding.GetInstance().ChangeFloor(floor, !lerp && !noFade, lerp);
            }
          }
        }
       
        // The player's sprite is shown when the camera follows the player. When the camera follows
        // another object, the sprite is hidden if the floors differ; otherwise it is shown only if
        // the room binding reports its position as visible.
        AnimationSystem animationSystem = Movement.GetInstance().GetComponentInChildren<AnimationSystem>();
        SpriteRenderer renderer = null;
        if (animationSystem) {
          renderer = animationSystem.GetComponent<SpriteRenderer>();
        }
        if (renderer) {
          bool enableVisible = !hasOwnTarget;
          if (!enableVisible) {
            if (oldFloor != floor) {
              enableVisible = false;
            } else {
              enableVisible = StaticRoomBinding.GetInstance().CheckIfVisible(animationSystem.transform.position);
            }
          }
          renderer.enabled = enableVisible;
        }

        // The whole block is applied on four ticks in a row: curIteration goes 0, 1, 2, 3, and the
        // fourth call (3 > 2) advances.
        if (curIteration > 2) {
          curIteration = 0;
          curIndex += 1;
        } else {
          curIteration += 1;
        }
        break;

      // Holds the sequence while the target's dialog is playing; a missing target or dialog
      // component skips the step.
      case SeqItem.ItmType.WaitMultiDialog:
        if (sequence[curIndex].triggerTarget) {
          Trigger_MultiDialog trigger = sequence[curIndex].triggerTarget.GetComponent<Trigger_MultiDialog>();
          if (trigger) {
            curIteration = 1;
            if (!trigger.IsPlaying()) {
              curIteration = 0;
              curIndex += 1;
            }
          } else {
            curIndex += 1;
          }
        } else {
          curIndex += 1;
        }
        break;

      case SeqItem.ItmType.Activate:
        if (sequence[curIndex].triggerTarget) {
          sequence[curIndex].triggerTarget.SetActive(true);
        }
        curIndex += 1;
        break;

      case SeqItem.ItmType.Disable:
        if (sequence[curIndex].triggerTarget) {
          sequence[curIndex].triggerTarget.SetActive(false);
        }
        curIndex += 1;
        break;

      // Shows an image at full opacity for duration seconds with no fade. The meta black makes a
      // 1x1 black texture at run time, which is destroyed afterwards; other names load from
      // KillStills.
      case SeqItem.ItmType.StillFrameWithoutFade:
        if (FullMotionVideo.GetInstance()) {
          if (curIteration == 0) {
            stillStartTime = Time.time;
            if (sequence[curIndex].meta != string.Empty) {
              RawImage stillframedisplay = FullMotionVideo.GetInstance().stillFrameDisplay;
              if (stillframedisplay) {
                stillframedisplay.gameObject.SetActive(true);
                if (sequence[curIndex].meta == "black") {
                	Texture2D texture = new Texture2D(1, 1);
					        texture.SetPixel(0, 0, Color.black);
					        texture.Apply();
                  stillframedisplay.texture = texture;
                  Debug.Log("blackframe");
                } else {
                  stillframedisplay.texture = (Texture)Resources.Load("KillStills/" + sequence[curIndex].meta);
                }
              }
              stillframedisplay.color = new Color(1,1,1,1);
            }
            curIteration = 1;
          }

          if (Time.time > stillStartTime + sequence[curIndex].duration) {
            RawImage stillframedisplay = FullMotionVideo.GetInstance().stillFrameDisplay;
            if (stillframedisplay) {
              if (sequence[curIndex].meta == "black") {
                Destroy(stillframedisplay.texture);
              }
              stillframedisplay.texture = null;
              stillframedisplay.gameObject.SetActive(false);
            }
            curIteration = 0;
            curIndex += 1;
          }
        }
        break;

      // Shows an image until the dialog on triggerTarget stops playing, or for a single tick if
      // there is no dialog to wait on. The texture is detached but not unloaded.
      case SeqItem.ItmType.StillFrameDuringDialog:
        if (FullMotionVideo.GetInstance()) {
          if (curIteration == 0) {
            stillStartTime = Time.time;
            if (sequence[curIndex].meta != string.Empty) {
              RawImage stillframedisplay = FullMotionVideo.GetInstance().stillFrameDisplay;
              if (stillframedisplay) {
                stillframedisplay.gameObject.SetActive(true);
                stillframedisplay.texture = (Texture)Resources.Load("KillStills/" + sequence[curIndex].meta);
              }
              stillframedisplay.color = new Color(1,1,1,1);
            }
            curIteration = 1;
          }
          bool next = false;
          if (sequence[curIndex].triggerTarget) {
            Trigger_MultiDialog trigger = sequence[curIndex].triggerTarget.GetComponent<Trigger_MultiDialog>();
            if (trigger) {
              if (!trigger.IsPlaying()) {
                next = true;
              }
            } else {
              next = true;
            }
          } else {
            next = true;
          }
          if (next) {
            RawImage stillframedisplay = FullMotionVideo.GetInstance().stillFrameDisplay;
            if (stillframedisplay) {
              stillframedisplay.texture = null;
              stillframedisplay.gameObject.SetActive(false);
            }
            curIteration = 0;
            curIndex += 1;
          }
        }
        break;

      case SeqItem.ItmType.BlindfoldFade:
        // Starts a blindfold fade. With meta wait, the step holds until the fade reports phase 1
        // or later; otherwise it moves on at once.
        if (curIteration == 0) {
          if (BlindfoldFadeSys.GetInstance()) {
            BlindfoldFadeSys.GetInstance().StartFade(true);
            if (sequence[curIndex].meta.Equals("wait")) {
              curIteration = 1;
            } else {
              curIndex += 1;
            }
          }
        }
        if (curIteration == 1) {
          if (BlindfoldFadeSys.GetInstance()) {
            if (BlindfoldFadeSys.GetInstance().CurrentPhase >= 1) {
              curIteration = 2;
            }
          } else {
            curIteration = 2;
          }
        }
        if (curIteration == 2) {
          curIteration = 0;
          curIndex += 1;
        }
        break;

      case SeqItem.ItmType.Zoom:
        // Duration 0 resets the zoom, instantly when meta is snap. Otherwise it zooms by factor 2
        // over duration seconds, in classic style or toward the target.
        if (sequence[curIndex].duration == 0) {
          CameraFollowing.GetInstance().ResetZoom(sequence[curIndex].meta == "snap");
        } else {
          if (sequence[curIndex].meta == "classic") {
            CameraFollowing.GetInstance().ClassicZoom(2, sequence[curIndex].duration, 1f);
          } else {
            CameraFollowing.GetInstance().ZoomToTarget(2, sequence[curIndex].duration, null, true);
          }
        }
        curIndex += 1;
        break;

      case SeqItem.ItmType.MuteMusic:
        if (InGameMusicSys.GetInstance()) {
          InGameMusicSys.GetInstance().isMuted = true;
        }
        curIndex += 1;
        break;

      case SeqItem.ItmType.UnmuteMusic:
        if (InGameMusicSys.GetInstance()) {
          InGameMusicSys.GetInstance().isMuted = false;
        }
        curIndex += 1;
        break;

      case SeqItem.ItmType.StraightFadeIn:
        // Starts a fade from black over duration seconds without waiting for it to finish.
        if (CameraFadeSys.GetInstance()) {
          CameraFadeSys.ParamData paramD = new CameraFadeSys.ParamData();
          paramD.duration = sequence[curIndex].duration;
          paramD.direction = CameraFadeSys.ParamData.Direction.FromColor;
          paramD.color = Color.black;
          CameraFadeSys.GetInstance().Fade(paramD);
        }
        curIndex += 1;
        break;

      case SeqItem.ItmType.StraightFadeOut:
        // Starts a fade to black over duration seconds without waiting for it to finish.
        if (CameraFadeSys.GetInstance()) {
          CameraFadeSys.ParamData paramD = new CameraFadeSys.ParamData();
          paramD.duration = sequence[curIndex].duration;
          paramD.direction = CameraFadeSys.ParamData.Direction.ToColor;
          paramD.color = Color.black;
          CameraFadeSys.GetInstance().Fade(paramD);
        }
        curIndex += 1;
        break;

      case SeqItem.ItmType.WaitFrames:
        // Counts calls, not seconds. Example: duration 3 advances on the fourth call (4 > 3); any
        // duration up to 1 advances on the second call.
        curIteration += 1;
        if (curIteration > Mathf.Max(1, sequence[curIndex].duration)) {
          curIteration = 0;
          curIndex += 1;
        }
        break;
    }
  }

  /// <summary>
  /// Set from outside to skip the rest of the sequence at the next tick; cleared when the sequence
  /// ends.
  /// </summary>
  private bool autoSkip;
  public void AutoSkip () {
    autoSkip = true;
  }
  public void DisableAutoSkip () {
    autoSkip = false;
  }

  /// <summary>
  /// Blocks hold-to-skip and stops a skip from being sent to the video player.
  /// </summary>
  bool preventManualSkip;
  public void PreventManualSkip () {
    preventManualSkip = true;
  }

  /// <summary>
  /// Time.time when the skip key began being held, or -1 when it is not held.
  /// </summary>
  float skipKeyDownTime = -1;
  /// <summary>
  /// Seconds the skip key must be held before the sequence is skipped.
  /// </summary>
  float timeToSkip = 1;

  /// <summary>
  /// A curIndex of -1 sends RefreshFrame straight into its end branch, which stops the invoke and
  /// restores saving and movement.
  /// </summary>
  public void CancelSequencePlayback () {
    curIndex = -1;
    RefreshFrame();
  }
  
  /// <summary>
  /// Target of the repeating invoke. A true result means the tick ended the scene, so touch
  /// skipping is turned off.
  /// </summary>
  bool RefreshFrame () {
    bool output = RefreshFrame(0);
    if (output == true) {
      Debug.Log("End scene");
      FullMotionVideo.GetInstance().skipTouchAvailable = false;
    }
    return output;
  }

  bool RefreshFrame (int iteration) {
    // Reaching the cap ends only this tick; the repeating invoke keeps running, and the sequence
    // resumes on the next call.
    if (iteration >= maxIterationCount) {
      Debug.LogWarning(this + " reached the RefreshFrame iteration maximum length at #" + iteration + " with current index at #" + curIndex);
      return true;
    }
    if (InputManager.GetInstance()) {
      if (!skipHasBeenUp) {
        skipHasBeenUp = !InputManager.GetInstance().GetSkipKeyDownHold();
      }
    }
    FullMotionVideo.GetInstance().skipTouchAvailable = true;
    // Esc or Return only reveals the skip message; skipping needs the hold below.
    if (allowSkipping && !preventManualSkip && skipHasBeenUp) {
      if (InputManager.GetInstance().GetEscKeyDown(false) || Input.GetKey(KeyCode.Return)) {
        FullMotionVideo.GetInstance().SetSkipMessageVisibility = true;
      }
    }
    if (curIndex >= 0 && curIndex < sequence.Length) {
      bool keyHolding = false;
      if (InputManager.GetInstance()) {
        keyHolding = InputManager.GetInstance().GetSkipKeyDownHold() && skipHasBeenUp && !preventManualSkip && allowSkipping;
      }
      bool realSkip = false;
      // Example: with timeToSkip 1, a hold that starts at t = 5.0 skips on the first tick after t
      // = 6.0. Releasing the key resets the timer.
      if (keyHolding) {
        FullMotionVideo.GetInstance().SetSkipMessageVisibility = true;
        if (skipKeyDownTime < 0) {
          skipKeyDownTime = Time.time;
        }
        if (Time.time - skipKeyDownTime > timeToSkip) {
          skipKeyDownTime = -1;
          realSkip = true;
        }
      } else {
        skipKeyDownTime = -1;
      }

      if (((realSkip || autoSkip) && allowSkipping) || FullMotionVideo.GetInstance().ForceSkipAll) {
        CameraFollowing.GetInstance().ResetTemporaryTarget();
        // Skipping does nothing while a narration video is playing, and normal handling goes on
        // instead.
        if (FullMotionVideo.GetInstance().CurrentVideoType() != typeof (FullMotionVideo.NarrationVideo)) {
          RawImage stillframedisplay = FullMotionVideo.GetInstance().stillFrameDisplay;
          if (stillframedisplay) {
            stillframedisplay.texture = null;
            stillframedisplay.gameObject.SetActive(false);
          }
          if (!preventManualSkip) {
            FullMotionVideo.GetInstance().SendSkip();
          }
          // The remaining Trigger, CameraTarget, Disable, Activate and mute steps still run, so
          // their effects on the game happen; everything else is passed over. curIndex ends at
          // Length, so the next tick runs the end branch.
          while (curIndex < sequence.Length) {
            if ((sequence[curIndex].itemType == SeqItem.ItmType.Trigger) ||
                (sequence[curIndex].itemType == SeqItem.ItmType.CameraTarget) ||
                (sequence[curIndex].itemType == SeqItem.ItmType.Disable) ||
                (sequence[curIndex].itemType == SeqItem.ItmType.Activate) ||
                (sequence[curIndex].itemType == SeqItem.ItmType.MuteMusic) ||
                (sequence[curIndex].itemType == SeqItem.ItmType.UnmuteMusic)) {
              HandleItem();
            } else {
              curIndex += 1;
            }
          }
          return true;
        }
      }

      // Taken before HandleItem, because HandleItem may advance curIndex.
      SeqItem.ItmType oldType = sequence[curIndex].itemType;
      HandleItem();
      
      bool mustContinue = false;
      // These kinds finish in a single call, so the next step runs in the same tick.
      switch (oldType) {
        case SeqItem.ItmType.Trigger:
        case SeqItem.ItmType.Audio:
        case SeqItem.ItmType.Activate:
        case SeqItem.ItmType.Disable:
        case SeqItem.ItmType.Zoom:
        case SeqItem.ItmType.MuteMusic:
        case SeqItem.ItmType.UnmuteMusic:
        case SeqItem.ItmType.StraightFadeIn:
        case SeqItem.ItmType.StraightFadeOut:
          mustContinue = true; 
          break;
      }
      // A step that just finished leaves curIteration at 0, which also allows moving on within
      // this tick.
      if (curIteration == 0) {
        mustContinue = true;
      }
      if (mustContinue) {
        if (RefreshFrame(iteration + 1)) {
          return true;
        }
      }
    } else {
      // End of the sequence: stops the repeating invoke, hides both still displays and restores
      // saving, movement and zoom.
      CancelInvoke("RefreshFrame");
      if (aniSys) {
        aniSys.Stop();
      }
      if (FullMotionVideo.GetInstance().underlyingStillFrameDisplay) {
        FullMotionVideo.GetInstance().underlyingStillFrameDisplay.gameObject.SetActive(false);
      }
      if (FullMotionVideo.GetInstance().stillFrameDisplay) {
        FullMotionVideo.GetInstance().stillFrameDisplay.gameObject.SetActive(false);
      }
      if (disableSavingAndLoadingDuringExecution) {
        if (SavingManager.GetInstance()) {
          SavingManager.GetInstance().AllowSaving = true;
        }
      }
      AllowMovement(true);
      // Cleared so the next Launch records the movement state afresh.
      oldMovementAllowed = false;
      autoSkip = false;
      curIndex = -1;
      CameraFollowing.GetInstance().ResetZoom(false);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Puts movement back to the state recorded before the sequence disabled it.
  /// </summary>
  public void ResetDisabledMovement () {
    AllowMovement(true);
  }
}
