/*
 * Watches the player's health and, once it is at or below health while at least one listed object
 * is inactive, activates a target object or behaviour, fires the Animator's StartAni trigger,
 * launches a sequence and can hide itself. Targets are switched off on start and after each load,
 * which also rearms it. Checks pause for one second after start and after loading begins.
 */
using UnityEngine;

public class DetectHealthAndActivateObject : MonoBehaviour {

    public float health;
    public GameObject targetObject;
    public Component targetComponent;
    private bool done;
    public AnimationSequencerSys aniSeqSys;
		public bool DeactivateSelf;
		private float abortUntilTime;
		public bool DeactivateTargetOnStart = true;
		public bool DeactivateTargetOnLoad = true;
		public GameObject[] requireAtLeastOneDisabled;

	// Use this for initialization
		void Start () {
			if(DeactivateTargetOnStart)
				ApplyDeactivation();
			if(DeactivateTargetOnLoad)
				SavingManager.GetInstance().OnLoaded += ApplyDeactivation;
			abortUntilTime = Time.time+1f;
			SavingManager.GetInstance().OnStartedLoading += delegate {
				abortUntilTime = Time.time+1f;
			};
    }
  
	void OnDestroy () {
		// The instance check avoids unsubscribing from a saving manager that no longer exists at
		// teardown.
		if(SavingManager.GetInstance())
			SavingManager.GetInstance().OnLoaded -= ApplyDeactivation;
	}

	void ApplyDeactivation() {
		if(targetObject) {targetObject.SetActive(false);}
            if (targetComponent) { (targetComponent as Behaviour).enabled = false; }
            done = false;
    }

		/// <summary>
		/// With an empty requireAtLeastOneDisabled list this returns false, so the activation in
		/// Update never happens.
		/// </summary>
		bool CheckCanAllowBasedOnDisabled(){
			for(int i = 0; i < requireAtLeastOneDisabled.Length; i++){
				if(!requireAtLeastOneDisabled[i].activeInHierarchy)
					return true;
			}
			return false;
		}
	// Update is called once per frame
	void Update () {
		if(Time.time < abortUntilTime)
			return;
        if (!done && HealthBarSys.GetInstance().Health <= health && CheckCanAllowBasedOnDisabled())
        {
            if (targetObject) { targetObject.SetActive(true); }
            if (targetComponent) { (targetComponent as Behaviour).enabled = true; }
            Animator animator = GetComponent<Animator>();
            if (animator)
            {
                animator.SetTrigger("StartAni");
            }
            if (aniSeqSys)
                aniSeqSys.Launch();
            done = true;
						if(DeactivateSelf)gameObject.SetActive(false);
        }
	}
}
