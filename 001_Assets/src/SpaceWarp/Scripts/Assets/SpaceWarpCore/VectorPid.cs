/*
 * A PID controller for Vector3 errors. Each Update call adds the error to a running integral,
 * differentiates against the previous error, and returns the weighted sum of the three terms.
 */
using UnityEngine;

public class VectorPid
{
    public float PFactor;
    public float IFactor;
    public float DFactor;

    private Vector3 integral;
    private Vector3 lastError;

    public VectorPid(float pFactor, float iFactor, float dFactor)
    {
        PFactor = pFactor;
        IFactor = iFactor;
        DFactor = dFactor;
    }

    public Vector3 Update(Vector3 currentError, float timeFrame)
    {
        integral += currentError * timeFrame;
        // timeFrame must be nonzero. On the first call lastError is zero, so the derivative equals
        // currentError divided by timeFrame.
        Vector3 deriv = (currentError - lastError) / timeFrame;
        lastError = currentError;
        return currentError * PFactor
            + integral * IFactor
            + deriv * DFactor;
    }
}
