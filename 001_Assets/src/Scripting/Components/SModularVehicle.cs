using App;
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;
using System.Linq;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Provides the ability to control vehicles (modularvehicles)
    /// </summary>
    public class SModularVehicle
    {
        private ModularVehicleBaseInternal vehicle;
        internal SModularVehicle(ModularVehicleBaseInternal target)
        {
            vehicle = target;
        }
        /// <summary>
        /// Represents the vehicle's forward input (W/S/UpArrow/DownArrow)
        /// </summary>
        public float VerticalInput
        {
            get
            {
                return vehicle.ForceVerticalInput;
            }
            set
            {
                vehicle.ForceVerticalInput = value;
            }
        }
        /// <summary>
        /// Represents the vehicle's turning input (A/D/LeftArrow/RightArrow)
        /// </summary>
        public float HorizontalInput
        {
            get
            {
                return vehicle.ForceHorizontalInput;
            }
            set
            {
                vehicle.ForceHorizontalInput = value;
            }
        }
        /// <summary>
        /// Represents the vehicle's strafing ability (Shift+A/Shift+D)
        /// </summary>
        public float StrafeInput
        {
            get
            {
                return vehicle.ForceStrafeInput;
            }
            set
            {
                vehicle.ForceStrafeInput = value;
            }
        }
        /// <summary>
        /// Represents vertical movement ability when flying.
        /// </summary>
        public float DepthInput
        {
            get
            {
                return vehicle.ForceDepthInput;
            }
            set
            {
                vehicle.ForceDepthInput = value;
            }
        }
        /// <summary>
        /// If true, overrides player input with scripted inputs.
        /// </summary>
        public bool IgnoreUserInput
        {
            get
            {
                return vehicle.IgnoreUserInput;
            }
            set
            {
                vehicle.IgnoreUserInput = value;
            }
        }
        /// <summary>
        /// Sets the given player as the current owner of this vehicle.
        /// </summary>
        /// <param name="newOwner">The player to assign as the new owner</param>
        /// <param name="vehicleId">Vehicle Identity</param>
        public void ForceSetOwner(int newOwner, int vehicleId)
        {
            vehicle.Channel = new MessageChannel() { Channel = (uint)(vehicleId + 32768), HasSet = true, PlayerID = (uint)newOwner };
        }
        /// <summary>
        /// Activates the vehicle so the player can use it even if nobody is physically present
        /// </summary>
        public void ForceActivate()
        {
            vehicle.ForceActivation();
        }
        /// <summary>
        /// Suppress the vehicle's timeout timer. Stops the vehicle from being deactivated while nobody is in it.
        /// </summary>
        public void SuppressTimeout()
        {
            vehicle.SuppressDeactivaion = true;
        }
    }
}
