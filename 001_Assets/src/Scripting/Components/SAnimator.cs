using System.Linq;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Allows control over an animator component
    /// </summary>
    public class SAnimator
    {
        /// <summary>
        /// The underlying animator component of this class
        /// </summary>
        private readonly Animator animator;

        /// <summary>
        /// Allows control over an animator component
        /// </summary>
        /// <param name="target">Animator component</param>
        internal SAnimator(Animator target)
        {
            animator = target;
        }



        // PlayBack Controls
        /// <summary>
        /// Stops Animator playback mode.
        /// </summary>
        public void Stop()
        {
            animator.StopPlayback();
        }
        /// <summary>
        /// Sets the current playback time
        /// </summary>
        /// <param name="time">The animation time</param>
        public void SetTime(double time)
        {
            animator.playbackTime = (float)time;
        }
        /// <summary>
        /// Gets the current playback time
        /// </summary>
        /// <returns>The current playback time</returns>
        public double GetTime()
        {
            return animator.playbackTime;
        }

        // Animation Parameters
        /// <summary>
        /// Returns the value of the given float parameter.
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <returns>Current Parameter's value</returns>
        public float GetFloat(string name)
        {
            return animator.GetFloat(name);
        }
        /// <summary>
        /// Returns the value of the given float parameter.
        /// </summary>
        /// <param name="id">Parameter name</param>
        /// <returns>Current Parameter's value</returns>
        public float GetFloat(int id)
        {
            return animator.GetFloat(id);
        }
        /// <summary>
        /// Send float values to the Animator to affect transitions.
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="value">Parameter new value</param>
        /// <param name="dampTime">The damping acts as a smoothing effect. Setting it to 0 will set the parameter's value directly.</param>
        /// <param name="deltaTime">The deltaTime is the time since the last call to Update.</param>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            animator.SetFloat(name, value, dampTime, deltaTime);
        }
        /// <summary>
        /// Propagates float parameters to the animator component.
        /// </summary>
        /// <param name="id">Parameter name</param>
        /// <param name="value">Parameter new value</param>
        public void SetFloat(int id, float value)
        {
            animator.SetFloat(id, value);
        }
        /// <summary>
        /// Send float values to the Animator to affect transitions.
        /// </summary>
        /// <param name="id">Parameter name</param>
        /// <param name="value">Parameter new value</param>
        /// <param name="dampTime">The damping acts as a smoothing effect. Setting it to 0 will set the parameter's value directly.</param>
        /// <param name="deltaTime">The deltaTime is the time since the last call to Update.</param>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            animator.SetFloat(id, value, dampTime, deltaTime);
        }
        /// <summary>
        /// Gets bool parameters from the animator component.
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <returns>The current value of the parameter</returns>
        public bool GetBool(string name)
        {
            return animator.GetBool(name);
        }
        /// <summary>
        /// Gets bool parameters from the animator component.
        /// </summary>
        /// <param name="id">Parameter name</param>
        /// <returns>The current value of the parameter</returns>
        public bool GetBool(int id)
        {
            return animator.GetBool(id);
        }
        /// <summary>
        /// Propagates bool parameters to the animator component.
        /// </summary>
        /// <param name="id">Parameter name</param>
        /// <param name="value">Value to set the parameter to.</param>
        public void SetBool(int id, bool value)
        {
            animator.SetBool(id, value);
        }
        /// <summary>
        /// Returns the value of an int parameter.
        /// </summary>
        /// <param name="name">The parameter name</param>
        /// <returns>The current value of the int parameter.</returns>
        public int GetInteger(string name)
        {
            return animator.GetInteger(name);
        }
        /// <summary>
        /// Returns the value of an int parameter.
        /// </summary>
        /// <param name="id">The parameter name</param>
        /// <returns>The current value of the int parameter.</returns>
        public int GetInteger(int id)
        {
            return animator.GetInteger(id);
        }
        /// <summary>
        /// Sets the value of an int parameter using hashed id name.
        /// </summary>
        /// <param name="id">Parameter name</param>
        /// <param name="value"> Value to set the parameter to.</param>
        public void SetInteger(int id, int value)
        {
            animator.SetInteger(id, value);
        }
        /// <summary>
        /// Sets a trigger parameter to active.
        /// </summary>
        /// <param name="id">Parameter name</param>
        public void SetTrigger(int id)
        {
            animator.SetTrigger(id);
        }
        /// <summary>
        /// Resets the value of a trigger parameter.
        /// </summary>
        /// <param name="name">Parameter name</param>
        public void ResetTrigger(string name)
        {
            animator.ResetTrigger(name);
        }
        /// <summary>
        /// Resets the value of a trigger parameter.
        /// </summary>
        /// <param name="id">Parameter name</param>
        public void ResetTrigger(int id)
        {
            animator.ResetTrigger(id);
        }
        /// <summary>
        /// Returns true if the parameter is controlled by a curve.
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <returns>Returns true if the parameter is controlled by a curve, false otherwise.</returns>
        public bool IsParameterControlledByCurve(string name)
        {
            return animator.IsParameterControlledByCurve(name);
        }
        /// <summary>
        /// Returns true if the parameter is controlled by a curve.
        /// </summary>
        /// <param name="id">Parameter name</param>
        /// <returns>Returns true if the parameter is controlled by a curve, false otherwise.</returns>
        public bool IsParameterControlledByCurve(int id)
        {
            return animator.IsParameterControlledByCurve(id);
        }

        // Layers
        /// <summary>
        /// Gets the layer name.
        /// </summary>
        /// <param name="layerIndex">Layer index</param>
        /// <returns>Returns the layer name.</returns>
        public string GetLayerName(int layerIndex)
        {
            return animator.GetLayerName(layerIndex);
        }
        /// <summary>
        /// Gets the layer index by name.
        /// </summary>
        /// <param name="layerName">Name of the layer</param>
        /// <returns>Returns the index of the layer</returns>
        public int GetLayerIndex(string layerName)
        {
            return animator.GetLayerIndex(layerName);
        }
        /// <summary>
        /// Gets the value of the given layer's current weight.
        /// </summary>
        /// <param name="layerIndex">Layer index</param>
        /// <returns>Layer new weight</returns>
        public float GetLayerWeight(int layerIndex)
        {
            return animator.GetLayerWeight(layerIndex);
        }
        /// <summary>
        /// Sets the value of the given layer's weight.
        /// </summary>
        /// <param name="layerIndex">Layer index</param>
        /// <param name="weight">New layer weight</param>
        public void SetLayerWeight(int layerIndex, float weight)
        {
            animator.SetLayerWeight(layerIndex, weight);
        }
        /// <summary>
        /// Returns true if there is a transition on the given layer, false otherwise.
        /// </summary>
        /// <param name="layerIndex">Layer index</param>
        /// <returns>True if the layer is in a transition</returns>
        public bool IsInTransition(int layerIndex)
        {
            return animator.IsInTransition(layerIndex);
        }

        // Controlling AnimatorStates directly
        /// <summary>
        /// Creates a crossfade from the current state to any other state using normalized times and a hard coded duration.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="transitionDuration">Duration of transition</param>
        /// <param name="layer">Layer index containing this transition</param>
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer)
        {
            animator.CrossFadeInFixedTime(stateName, transitionDuration, layer);
        }
        /// <summary>
        /// Creates a crossfade from the current state to any other state using normalized times and a hard coded duration.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="transitionDuration">Duration of transition</param>
        public void CrossFadeInFixedTime(string stateName, float transitionDuration)
        {
            animator.CrossFadeInFixedTime(stateName, transitionDuration);
        }
        /// <summary>
        /// Creates a crossfade from the current state to any other state using normalized times and a hard coded duration.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="transitionDuration">Duration of transition</param>
        /// <param name="layer">Layer index containing this transition</param>
        /// <param name="fixedTime">Time of state</param>
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer, float fixedTime)
        {
            animator.CrossFadeInFixedTime(stateName, transitionDuration, layer, fixedTime);
        }
        /// <summary>
        /// Creates a crossfade from the current state to any other state using normalized times.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="transitionDuration">Duration of transition</param>
        /// <param name="layer">Layer index containing this transition</param>
        public void CrossFade(string stateName, float transitionDuration, int layer)
        {
            animator.CrossFade(stateName, transitionDuration, layer);
        }
        /// <summary>
        /// Creates a crossfade from the current state to any other state using normalized times.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="transitionDuration">Duration of transition</param>
        public void CrossFade(string stateName, float transitionDuration)
        {
            animator.CrossFade(stateName, transitionDuration);
        }
        /// <summary>
        /// Creates a crossfade from the current state to any other state using the given normalized time.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="transitionDuration">Duration of transition</param>
        /// <param name="layer">Layer index containing this transition</param>
        /// <param name="normalizedTime">Time of state</param>
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            animator.CrossFade(stateName, transitionDuration, layer, normalizedTime);
        }
        /// <summary>
        /// Plays a state with a hard coded transition duration and layer.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="layer">Layer index containing this transition</param>
        public void PlayInFixedTime(string stateName, int layer)
        {
            animator.PlayInFixedTime(stateName, layer);
        }
        /// <summary>
        /// Plays a state with a hard coded transition duration and layer.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        public void PlayInFixedTime(string stateName)
        {
            animator.PlayInFixedTime(stateName);
        }
        /// <summary>
        /// Plays a state with a hard coded transition duration and layer.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="layer">Layer index containing this transition</param>
        /// <param name="fixedTime">Animation time to play</param>
        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            animator.PlayInFixedTime(stateName, layer, fixedTime);
        }
        /// <summary>
        /// Plays a state immediatly.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="layer">Layer index containing this transition</param>
        public void Play(string stateName, int layer)
        {
            animator.Play(stateName, layer);
        }
        /// <summary>
        /// Plays a state immediatly.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        public void Play(string stateName)
        {
            animator.Play(stateName);
        }
        /// <summary>
        /// Plays a state immediatly.
        /// </summary>
        /// <param name="stateName">Name of animator state</param>
        /// <param name="layer">Layer index containing this transition</param>
        /// <param name="normalizedTime">Normalized time of state</param>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            animator.Play(stateName, layer, normalizedTime);
        }
        // Animator Control
        /// <summary>
        /// Start Animator playback mode after calling StopPlayback.
        /// </summary>
        public void StartPlayback()
        {
            animator.StartPlayback();
        }
        /// <summary>
        /// Stops Animator playback mode. When the playback mode is stopped, you can control the Animator by scrubbing through time using AnimatorStateInfo.normalizedTime.
        /// </summary>
        public void StopPlayback()
        {
            animator.StopPlayback();
        }

        /// <summary>
        /// Evaluates the animator based on deltaTime.
        /// </summary>
        /// <param name="deltaTime">Delta time to use in the evaluation</param>
        public void Update(float deltaTime)
        {
            animator.Update(deltaTime);
        }

        /// <summary>
        ///   <para>Gets/Sets if the Animator is enabled.</para>
        /// </summary>
        public bool Enabled
        {
            get
            {
                return animator.enabled;
            }
            set
            {
                animator.enabled = value;
            }
        }
        /// <summary>
        /// Sets a trigger parameter to active.
        /// </summary>
        /// <param name="trigger">Parameter to set.</param>
        public void SetTrigger(string trigger)
        {
            animator.SetTrigger(trigger);
        }

        // Parameter Calls
        /// <summary>
        ///   <para>Sends float values to the Animator to affect transitions.</para>
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="value">Parameter new value</param>
        public void SetFloat(string name, float value)
        {
            animator.SetFloat(name, value);
        }
        /// <summary>
        ///   <para>Sends integer values to the Animator to affect transitions.</para>
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="value">Parameter new value</param>
        public void SetInteger(string name, int value)
        {
            animator.SetInteger(name, value);
        }
        /// <summary>
        ///   <para>Sends boolean values to the Animator to affect transitions.</para>
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="value">Parameter new value</param>
        public void SetBool(string name, bool value)
        {
            animator.SetBool(name, value);
        }
        /// <summary>
        /// Gets the names of the parameters in a string array.
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return animator.parameters.Select((e) => e.name).ToArray();
            }
        }
    }
}
