/*
 * PID controller that turns the gap between a target and a current value into an output clamped to
 * minimum..maximum.
 */
using System;
using UnityEngine;

[Serializable]
public class PIDController
{
    public float pCoeff = 0.8f;
    public float iCoeff = 0.0002f;
    public float dCoeff = 0.2f;
    public float minimum = -1;
    public float maximum = 1;

    private float integral;
    private float lastProportional;

    public float Seek(float seekValue, float currentValue)
    {
        // Uses the physics timestep, and integral and lastProportional carry over between calls,
        // so call Seek once per fixed update.
        float dt = Time.fixedDeltaTime;
        float proportional = seekValue - currentValue;
        float derivative = (proportional - lastProportional) / dt;
        integral += proportional * dt;
        lastProportional = proportional;

        float value = pCoeff * proportional + iCoeff * integral + dCoeff * derivative;
        value = Mathf.Clamp(value, minimum, maximum);
        return value;
    }
}
