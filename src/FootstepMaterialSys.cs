/*
 * Picks the footstep material name for a world position from the footstep areas that the room
 * binding lists as active. Each area then chooses a name by the current setup's season. Areas with
 * their own shapes take precedence, and areas without them fall back on an ActivationTrigger on
 * the same object.
 */
using UnityEngine;

public class FootstepMaterialSys : Area_Base {
    public string defaultMaterial = "carpet";

    [System.Serializable()]
    public class MaterialSet {
        public EnvironmentSeasonSys.Season season;
        public string materialName = string.Empty;
    }

    public MaterialSet[] materialSets;

    ActivationTrigger actTrig;
    SetupActivation_Configurator configurator;

    public static string GetCurrentMaterialAtPosition(Vector3 pos) {
        // Index of the first applicable area without its own shapes, or -1 while none has been
        // found.
        int bestPrio = -1;
        
        if (!StaticRoomBinding.GetInstance())
            return "null";

        for (int i = 0; i < StaticRoomBinding.GetInstance().activeFootstepMats.Count; i++) {
            // Example: the list [A without shapes, applicable; B with shapes, applicable] returns
            // B, because a shaped area returns at once while A is only remembered. If B does not
            // apply, A is returned. If nothing applies, the string "null" is returned.
            bool hasAccurateDetection = StaticRoomBinding.GetInstance().activeFootstepMats[i].areas.Length > 0;

            if (hasAccurateDetection) {
                if (StaticRoomBinding.GetInstance().activeFootstepMats[i].GetIsApplicable(pos)) {
                    return StaticRoomBinding.GetInstance().activeFootstepMats[i].GetMaterial();
                }
            }
            else {
                if (bestPrio < 0) {
                    if (StaticRoomBinding.GetInstance().activeFootstepMats[i].GetIsApplicable(pos)) {
                        bestPrio = i;
                    }
                }
            }

        }

        return ((bestPrio >= 0) ? StaticRoomBinding.GetInstance().activeFootstepMats[bestPrio].GetMaterial() : "null");
    }

    public bool GetIsApplicable(Vector3 pos) {
        if (areas.Length == 0) {
            // The trigger lookup is cached after the first call that finds one.
            if (!actTrig)
                actTrig = GetComponent<ActivationTrigger>();

            if (!actTrig)
                return false;

            return actTrig.CheckInside(pos);
        }
        else
            return CheckInside(pos);
    }

    public string GetMaterial() {
        if (materialSets.Length == 0)
            return defaultMaterial;

        // Normal is used when no configurator is found.
        EnvironmentSeasonSys.Season season = EnvironmentSeasonSys.Season.Normal;

        // The setup found last time is given up once another setup took over.
        if (!configurator || !configurator.isActiveAndEnabled) {
            configurator = FindObjectOfType<SetupActivation_Configurator>();
        }

        if (configurator)
            season = configurator.setupSeason;

        return GetMaterial(season);
    }

    public string GetMaterial(EnvironmentSeasonSys.Season season) {
        // The first set whose season matches wins. With no match, the method falls back to
        // defaultMaterial, as it does above for an empty list.
        for (int i = 0; i < materialSets.Length; i++) {
            if (materialSets[i].season == season) {
                return materialSets[i].materialName;
            }
        }

        return defaultMaterial;
    }
}
