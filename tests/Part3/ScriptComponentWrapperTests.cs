/*
 * Drives each scripting wrapper from a Lua snippet run on a fresh GameObject, then reads the
 * underlying Unity component to confirm the wrapper wrote through to it. Go resets play mode and
 * builds the object with the requested components. Lua prefixes the snippet with a local o bound
 * to the executing object, runs three frames and requires the runtime to still be running, so a
 * script error fails there. Values the script reads back are written into o.Name, which lets the
 * test check them as the object's name.
 */
using TeldeVik.Scripting.Components;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Each S* wrapper reached from a region script through Space.Host.ExecutingObject (SGameObject's properties).
[Collection("PlayMode")]
public class ScriptComponentWrapperTests
{
	static GameObject Go(params System.Type[] components)
	{
		PlayMode.Reset();
		var go = new GameObject("Obj");
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	static ScriptingRuntimeBaseInternal Lua(GameObject go, string lua)
	{
		// The prefix ends in a newline, so the snippet's first line runs as a separate statement
		// after o is bound.
		var runtime = Host.Script(go, "local o = Space.Host.ExecutingObject\n" + lua);
		PlayMode.Run(3);
		Assert.True(runtime.Running);
		return runtime;
	}

	[Fact]
	public void TerrainSetHeightWritesColumnXRowY()
	{
		var go = Go(typeof(Terrain));
		go.GetComponent<Terrain>().terrainData = new TerrainData();
		// SetHeight(3, 1, 0.5) must land at x 3, y 1. GetHeights takes xBase before yBase, so
		// reading at (3, 1) gives 0.5 while the transposed (1, 3) stays 0, which shows the wrapper
		// keeps column and row apart.
		Lua(go, "o.Terrain.SetHeight(3, 1, 0.5)");
		var data = go.GetComponent<Terrain>().terrainData;
		Assert.Equal(0.5f, data.GetHeights(3, 1, 1, 1)[0, 0]);
		Assert.Equal(0f, data.GetHeights(1, 3, 1, 1)[0, 0]);
	}

	[Fact]
	public void AnimatorParametersAndLayers()
	{
		var go = Go(typeof(Animator));
		// The three reads are concatenated in the order speed, step, run, so 2, 3 and true give
		// the expected "23true".
		Lua(go, "local a = o.Animator\na.SetFloat('speed', 2)\na.SetBool('run', true)\na.SetInteger('step', 3)\na.SetLayerWeight(0, 0.5)\no.Name = a.GetFloat('speed') .. a.GetInteger('step') .. tostring(a.GetBool('run'))");
		Assert.Equal("23true", go.name);
		Assert.Equal(0.5f, go.GetComponent<Animator>().GetLayerWeight(0));
	}

	[Fact]
	public void AudioSourcePlaysLoopsAndStops()
	{
		var go = Go(typeof(AudioSource));
		// The clip gives Play something to play: 44100 samples, one channel, at 44100 Hz.
		go.GetComponent<AudioSource>().clip = AudioClip.Create("bell", 44100, 1, 44100, false);
		// IsPlaying is captured into the name before Stop, so one run checks both the playing
		// state and the stopped source.
		Lua(go, "local s = o.Audio\ns.Loop = true\ns.Volume = 0.25\ns.Play()\no.Name = tostring(s.IsPlaying)\ns.Stop()");
		var src = go.GetComponent<AudioSource>();
		Assert.Equal("true", go.name);
		Assert.True(src.loop);
		Assert.Equal(0.25f, src.volume);
		Assert.False(src.isPlaying);
	}

	[Fact]
	public void CameraFieldOfViewClipPlanesAndOrthographic()
	{
		var go = Go(typeof(Camera));
		Lua(go, "local c = o.Camera\nc.FieldOfView = 40\nc.NearClip = 0.5\nc.Orthographic = true\nc.OrthographicSize = 3");
		var cam = go.GetComponent<Camera>();
		Assert.Equal(40f, cam.fieldOfView);
		Assert.Equal(0.5f, cam.nearClipPlane);
		Assert.True(cam.orthographic);
		Assert.Equal(3f, cam.orthographicSize);
	}

	[Fact]
	public void ColliderEnabledAndTrigger()
	{
		var go = Go(typeof(BoxCollider));
		Lua(go, "o.Collider.IsTrigger = true\no.Collider.Enabled = false");
		Assert.True(go.GetComponent<BoxCollider>().isTrigger);
		Assert.False(go.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void LineAndTrailRenderersTakePositionsWidthsAndColours()
	{
		var go = Go(typeof(LineRenderer));
		// PositionCount is set first so index 1 is in range. SetWidth(0.5, 0.25) gives an end
		// width of 0.25, and Color.New(1, 0, 0, 1) must equal Color.red.
		Lua(go, "local l = o.LineRenderer\nl.PositionCount = 2\nl.SetPosition(1, Vector.New(1, 2, 3))\nl.SetWidth(0.5, 0.25)\nl.StartColor = Color.New(1, 0, 0, 1)\no.Name = tostring(l.GetPosition(1).Y)");
		var line = go.GetComponent<LineRenderer>();
		Assert.Equal("2", go.name);
		Assert.Equal(new Vector3(1, 2, 3), line.GetPosition(1));
		Assert.Equal(0.25f, line.endWidth);
		Assert.Equal(Color.red, line.startColor);
		// The second Go call resets play mode, so every check on the line renderer is done before
		// it.
		var trail = Go(typeof(TrailRenderer));
		Lua(trail, "o.TrailRenderer.StartWidth = 0.75\no.TrailRenderer.Clear()");
		Assert.Equal(0.75f, trail.GetComponent<TrailRenderer>().startWidth);
	}

	[Fact]
	public void RigidbodyMassVelocityAndForces()
	{
		var go = Go(typeof(Rigidbody));
		// Concatenating with an empty string turns the mass into the text "4". MovePosition is
		// called but its result is not asserted.
		Lua(go, "local r = o.Rigidbody\nr.Mass = 4\nr.UseGravity = false\nr.Velocity = Vector.New(0, 1, 0)\nr.MovePosition(Vector.New(2, 0, 0))\no.Name = r.Mass .. ''");
		var body = go.GetComponent<Rigidbody>();
		Assert.Equal("4", go.name);
		Assert.False(body.useGravity);
		Assert.Equal(new Vector3(0, 1, 0), body.velocity);
	}

	[Fact]
	public void NavMeshAgentSettingsAreaCostsAndStop()
	{
		var go = Go(typeof(UnityEngine.AI.NavMeshAgent));
		// Reading GetAreaCost(3) into the name shows the cost of 5 set for area 3. Stop is checked
		// through the agent's isStopped.
		Lua(go, "local n = o.NavMeshAgent\nn.Speed = 2.5\nn.StoppingDistance = 1\nn.SetAreaCost(3, 5)\nn.Stop()\no.Name = n.GetAreaCost(3) .. ''");
		var agent = go.GetComponent<UnityEngine.AI.NavMeshAgent>();
		Assert.Equal(2.5f, agent.speed);
		Assert.Equal(1f, agent.stoppingDistance);
		Assert.True(agent.isStopped);
		Assert.Equal("5", go.name);
	}

	[Fact]
	public void ParticleSystemPlaysEmitsAndStops()
	{
		var go = Go(typeof(ParticleSystem));
		// As with audio, IsPlaying is read before Emit and Stop, and the final state must be
		// stopped.
		Lua(go, "local p = o.ParticleSystem\np.Play()\no.Name = tostring(p.IsPlaying)\np.Emit(5)\np.Stop()");
		Assert.Equal("true", go.name);
		Assert.False(go.GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void RectTransformAnchorsAndSize()
	{
		var go = Go(typeof(RectTransform));
		// Vector.New takes three components, and only x and y are expected to reach the Vector2
		// properties.
		Lua(go, "local r = o.RectTransform\nr.anchorMin = Vector.New(0.5, 0.5, 0)\nr.sizeDelta = Vector.New(100, 40, 0)");
		var rect = go.GetComponent<RectTransform>();
		Assert.Equal(new Vector2(0.5f, 0.5f), rect.anchorMin);
		Assert.Equal(new Vector2(100, 40), rect.sizeDelta);
	}

	[Fact]
	public void SkinnedMeshRendererBlendShapeWeight()
	{
		var go = Go(typeof(SkinnedMeshRenderer));
		Lua(go, "o.SkinnedMeshRenderer.SetBlendShapeWeight(0, 60)\no.Name = o.SkinnedMeshRenderer.GetBlendShapeWeight(0) .. ''");
		Assert.Equal("60", go.name);
	}

	[Fact]
	public void UiTextToggleAndButtonCallbacks()
	{
		var go = Go(typeof(UnityEngine.UI.Text), typeof(UnityEngine.UI.Toggle), typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.InputField));
		// The handlers are registered from Lua. The test then changes the toggle and clicks the
		// button from C# and runs two frames before checking what the handlers wrote.
		Lua(go, "o.UIText.Text = 'Score'\no.UIInputField.Text = 'typed'\no.UIToggle.OnValueChanged(function(on) o.Name = tostring(on) end)\no.UIButton.OnClick(function() o.UIText.Text = 'Clicked' end)");
		go.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
		PlayMode.Run(2);
		Assert.Equal("true", go.name);
		Assert.Equal("Score", go.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("typed", go.GetComponent<UnityEngine.UI.InputField>().text);
		// Invoking onClick directly stands for a user click on the button.
		go.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		PlayMode.Run(2);
		Assert.Equal("Clicked", go.GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void UiDropdownHandsTheChosenIndex()
	{
		var go = Go(typeof(UnityEngine.UI.Dropdown));
		Lua(go, "local d = o.UIDropdown\nd.AddOptions({'red', 'green', 'blue'})\nd.OnValueChanged(function(i) o.Name = 'picked ' .. i end)");
		// Value 2 picks the third option, "blue", and the handler receives the index itself,
		// giving "picked 2".
		go.GetComponent<UnityEngine.UI.Dropdown>().value = 2;
		PlayMode.Run(2);
		Assert.Equal("picked 2", go.name);
	}

	[Fact]
	public void SeatSitsAndUnseatsTheLocalPlayer()
	{
		var go = Go();
		Session.AvatarID = 1001;
		// Session.AvatarID matches the ID the player is created with, so the seat acts on this
		// player.
		var (playerChar, avatar) = Host.Player(1001);
		go.transform.position = new Vector3(4, 0.5f, 2);
		go.AddComponent<SeatImprovedBaseInternal>().Animation = new AnimationClip();
		// up is a global Lua function so that CallScriptFunction can call it later. Seating must
		// move the player onto the seat's own position, (4, 0.5, 2).
		var runtime = Lua(go, "o.Seat.SitPlayer()\no.Name = tostring(o.Seat.InUse) .. ' ' .. o.Seat.PlayerSeated\nfunction up() o.Seat.UnseatPlayer() end");
		Assert.Equal("true 1001", go.name);
		Assert.Equal(new Vector3(4, 0.5f, 2), playerChar.transform.position);
		runtime.CallScriptFunction("up");
		PlayMode.Run(2);
		// After unseating, the player's controller must allow movement again.
		Assert.True(avatar.Controller.CanMove);
	}

	[Fact]
	public void VehicleTakesScriptedInputAndOwner()
	{
		var go = Go(typeof(ModularVehicleBaseInternal));
		// VerticalInput must land on ForceVerticalInput. ForceSetOwner(1001, 7) must set PlayerID
		// 1001 and the channel value asserted below, and SuppressTimeout must set
		// SuppressDeactivaion.
		Lua(go, "local v = o.Vehicle\nv.VerticalInput = 1\nv.IgnoreUserInput = true\nv.ForceSetOwner(1001, 7)\nv.SuppressTimeout()");
		var vehicle = go.GetComponent<ModularVehicleBaseInternal>();
		Assert.Equal(1f, vehicle.ForceVerticalInput);
		Assert.Equal(32775u, vehicle.Channel.Channel);
		Assert.Equal(1001u, vehicle.Channel.PlayerID);
		Assert.True(vehicle.SuppressDeactivaion);
	}
}
