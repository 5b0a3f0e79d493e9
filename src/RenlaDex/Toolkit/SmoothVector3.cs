/*
 * Wraps Vector3.SmoothDamp as a serializable, inspector-editable value that eases Current toward
 * Target each time Update is called, keeping the damping velocity between calls.
 */
using UnityEngine;

namespace RenlaDex.Toolkit
{
    [System.Serializable]
    public class SmoothVector3
	{
	    [SerializeField]
	    private Vector3 target = Vector3.zero;

        [SerializeField]
	    private Vector3 current = Vector3.zero;

	    [SerializeField]
	    private float smoothTime = .3f;


	    [SerializeField]
	    private float maxSpeed = Mathf.Infinity;

	    [SerializeField]
	    private bool useDeltaTime = true;

        //Cache
        private Vector3 currentVelocity = Vector3.zero;

        public Vector3 Target
        {
            get { return target; }
            set { target = value; }
        }

        public Vector3 Current
        {
            get { return current; }
            set { current = value; }
        }

        public float SmoothTime
        {
            get { return smoothTime; }
            set { smoothTime = value; }
        }

        public float MaxSpeed
        {
            get { return maxSpeed; }
            set { maxSpeed = value; }
        }
        public bool UseDeltaTime
        {
            get { return useDeltaTime; }
            set { useDeltaTime = value; }
        }



        public Vector3 Update(float dt)
	    {
	        // With useDeltaTime off, dt is ignored and this SmoothDamp overload falls back to
	        // Time.deltaTime.
	        if (useDeltaTime)
	        {
	            // currentVelocity is passed by ref and carried across calls, so motion keeps its
	            // momentum when Target moves.
	            current = Vector3.SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, dt);
	        }
	        else
	        {
	            current = Vector3.SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed);
	        }
	        return current;
	    }
        
        /// <param name="dt"> aka "delta time"</param>
        /// <param name="target">the vector3 target you are heading towards</param>
	    public Vector3 Update(float dt, Vector3 target)
	    {
	        // Setting Target and then delegating means both overloads share one damping state.
	        Target = target;
	        return this.Update(dt);
        }

	    public void Stop()
	    {
	        // Pinning Target to Current and zeroing velocity makes the next Update hold still
	        // instead of drifting or overshooting.
	        this.Target = current;
            this.currentVelocity = Vector3.zero;
        }



    }
}
