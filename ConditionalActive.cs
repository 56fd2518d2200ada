/*
 * Shows or hides a set of GameObjects by the static OnlineTester.online flag, or by its inverse,
 * and only touches them when the computed state changes.
 */
using UnityEngine;

public enum ConditionalActiveType { online, offline }

public class ConditionalActive : MonoBehaviour {

    public ConditionalActiveType type;
    public GameObject[] objects;

    bool state;

    /// <summary>
    /// Starts every object hidden, so the first Update activates them if the condition already
    /// holds.
    /// </summary>
    void Start() {
        SetVisibility (false);
    }

    void Update () {
        bool _before = state;
        switch (type) {
        case ConditionalActiveType.online:
            state = OnlineTester.online;
            break;
        case ConditionalActiveType.offline:
            state = !OnlineTester.online;
            break;
        }

        if (state!=_before) {
            SetVisibility(state);
        }
    }

    public void SetVisibility (bool _visible) {
        for (int i=0; i<objects.Length; i++) {
            objects[i].SetActive(_visible);
        }
        state = _visible;
    }
}
