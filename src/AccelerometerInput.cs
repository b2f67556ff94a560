using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While IsPlay is set, turns the accelerometer into the note's tilt: the mean of the last
/// samples, taken relative to the pose InitStartValue saw (the pose when play began, unless taken
/// again). A change of 1 g along the device's y or x axis counts as 90 degrees.
/// </summary>
public class AccelerometerInput : MonoBehaviour
{
    public bool IsPlay;
    public int SampleCount = 10;

    public float AveregeRotX;
    public float AveregeRotY;
    public float AveregeZ;

    private readonly Queue<Vector3> _samples = new Queue<Vector3>();
    private Vector3 _startValue;
    private bool _isStarted;

    public void InitStartValue()
    {
        _startValue = Input.acceleration;
        _samples.Clear();
        _isStarted = true;
    }

    private void Update()
    {
        if (!IsPlay)
        {
            _isStarted = false;
            return;
        }

        if (!_isStarted)
        {
            InitStartValue();
        }

        _samples.Enqueue(Input.acceleration);
        while (_samples.Count > SampleCount)
        {
            _samples.Dequeue();
        }

        var sum = Vector3.zero;
        foreach (var sample in _samples)
        {
            sum += sample;
        }

        var delta = sum / _samples.Count - _startValue;
        AveregeRotX = delta.y * 90;
        AveregeRotY = delta.x * 90;
        AveregeZ = delta.z;
    }
}
