/*
 * Animates a number between StartValue and EndValue over Duration seconds and writes it by
 * reflection into a public field of a named component. It either loops or ping-pongs. Start
 * resolves the target once: the GameObject named Object (or this one when empty), its component
 * named Component, and the field named Field. Update advances Value and stores it when that field
 * is an int or float.
 */
using UnityEngine;
using System.Reflection;

public class UI_PropertyAnim : MonoBehaviour
{
    public enum AnimMode
    {
        kLoop,
        kPingPong
    }

    public string Object;
    public string Component;
    public string Field;
    public float StartValue;
    public float EndValue;
    public float Duration = 1f;
    public AnimMode Mode;

    public float Value;

    /// <summary>
    /// +1 or -1; only ping-pong mode flips it at either bound.
    /// </summary>
    private float mDirection = 1f;

    private Component mComponentRef;
    private FieldInfo mFieldRef;

    void Start()
    {
        GameObject obj = (Object != null && Object.Length > 0) ? GameObject.Find(Object) : this.gameObject;
        mComponentRef = obj ? obj.GetComponent(Component) : null;
        mFieldRef = mComponentRef ? mComponentRef.GetType().GetField(Field) : null;

        if (mFieldRef == null)
        {
            Debug.Log("UI_PropertyAnim: Warning - " + name + " has no valid external reference!");
        }

        Value = StartValue;
    }

    void Update()
    {
        if (Duration == 0f)
        {
            return;
        }

        float d = EndValue - StartValue;
        // Speed is the range per Duration: 0 to 10 over 2 s moves 5 units per second.
        float v = (d/Duration) * mDirection;

        Value += Time.deltaTime * v;

        if (Value > EndValue)
        {
            if (Mode == AnimMode.kPingPong)
            {
                // The overshoot is reflected: with EndValue 10, a Value of 10.3 becomes 9.7 and
                // the direction reverses.
                Value = EndValue - (Value - EndValue);
                mDirection *= -1f;
            }
            else
            {                
                // Loop wraps by one range: with 0 to 10, 10.3 becomes 0.3.
                Value -= d;        	
            }
        }

        if (Value < StartValue)
        {
            if (Mode == AnimMode.kPingPong)
            {
                Value = StartValue + (StartValue - Value);
                mDirection *= -1f;
            }
            else
            {
                Value += d;
            }
        }

        if (mFieldRef != null)
        {
            // int fields receive the value truncated toward zero; fields of any other type are
            // left untouched.
            if (mFieldRef.FieldType == typeof(int))
            {
                mFieldRef.SetValue(mComponentRef, (int)Value);
            }
            else if (mFieldRef.FieldType == typeof(float))
            {
                mFieldRef.SetValue(mComponentRef, Value);
            }
        }
    }
}
