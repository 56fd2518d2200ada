// Stand-in for the engine's animation module (Animator, StateMachineBehaviour, AnimatorStateInfo, AnimationEvent):
// parameters plus a tiny controller the host fills per prefab: a trigger enters its state (the current one exits), a
// state with conditions is entered while no state plays and the parameters have those values; after the state's length
// its animation events are sent to the GameObject's scripts and it exits to no state.
// Each Animator runs its own copies of the states' StateMachineBehaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class AnimatorController
  {
    public List<AnimatorControllerState> states = new List<AnimatorControllerState>();
  }

  public class AnimatorControllerState
  {
    public string name;
    public string trigger;
    /// <summary>Parameter values (bool or int) that enter this state while no state plays; null: by trigger only.</summary>
    public List<KeyValuePair<string, object>> when;
    public float length;
    public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    public List<AnimationEvent> events = new List<AnimationEvent>();
  }

  public struct AnimatorStateInfo { }

  public abstract class StateMachineBehaviour : Object
  {
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
  }

  public class AnimationEvent
  {
    public string functionName;
    public string stringParameter;
    public float floatParameter;
    public int intParameter;
    public Object objectReferenceParameter;
  }

  public class Animator : Behaviour, IFrameUpdate
  {
    public AnimatorController controller;

    readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    readonly Dictionary<StateMachineBehaviour, StateMachineBehaviour> copies = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
    AnimatorControllerState current;
    float stateTime;

    public void SetTrigger(string name)
    {
      parameters[name] = true;
      Consume();
    }

    public void SetBool(string name, bool value) { parameters[name] = value; }
    public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
    public void SetInteger(string name, int value) { parameters[name] = value; }
    public void SetFloat(string name, float value) { parameters[name] = value; }

    /// <summary>Back to the start: no parameters, no state (no callbacks).</summary>
    public void Rebind()
    {
      parameters.Clear();
      current = null;
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
      new AnimatorStateInfo();

    bool Running => isActiveAndEnabled && controller != null;

    /// <summary>A set trigger that some state listens to enters that state (the trigger is used up).</summary>
    void Consume()
    {
      if (!Running) return;
      foreach (AnimatorControllerState s in controller.states)
      {
        if (s.trigger == null || !(parameters.TryGetValue(s.trigger, out object v) && v is bool b && b)) continue;
        parameters.Remove(s.trigger);
        Exit();
        current = s;
        stateTime = 0f;
        foreach (StateMachineBehaviour smb in Behaviours(s)) smb.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        return;
      }
      if (current != null) return;
      AnimatorControllerState next = controller.states.Find(s => s.when != null && s.when.All(c =>
        (parameters.TryGetValue(c.Key, out object v) ? v : c.Value is bool ? false : (object)0).Equals(c.Value)));
      if (next == null) return;
      current = next;
      stateTime = 0f;
      foreach (StateMachineBehaviour smb in Behaviours(next)) smb.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
    }

    void Exit()
    {
      AnimatorControllerState s = current;
      if (s == null) return;
      AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
      current = null;
      foreach (StateMachineBehaviour smb in Behaviours(s)) smb.OnStateExit(this, info, 0);
    }

    public void FrameUpdate()
    {
      if (!Running) return;
      Consume();
      if (current == null) return;
      stateTime += Time.deltaTime;
      if (stateTime < current.length) return;
      AnimatorControllerState s = current;
      foreach (AnimationEvent e in s.events)
        gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
      if (current == s) Exit();
    }

    List<StateMachineBehaviour> Behaviours(AnimatorControllerState s)
    {
      List<StateMachineBehaviour> list = new List<StateMachineBehaviour>();
      foreach (StateMachineBehaviour b in s.behaviours)
      {
        if (!copies.TryGetValue(b, out StateMachineBehaviour copy))
          copies[b] = copy = Copy(b);
        list.Add(copy);
      }
      return list;
    }

    static StateMachineBehaviour Copy(StateMachineBehaviour src)
    {
      StateMachineBehaviour copy = (StateMachineBehaviour)Activator.CreateInstance(src.GetType());
      copy.name = src.name;
      for (Type t = src.GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
            f.SetValue(copy, f.GetValue(src));
      return copy;
    }
  }
}
