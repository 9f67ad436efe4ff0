/*
 * Holds the fixed tables of avatar customisation sliders and applies a player's saved slider
 * values to a skinned mesh, either as blend shape weights or as bone position and scale offsets.
 * ApplyCustomisationSliders reads the mesh's blend shape names once per LOD and clothing pair into
 * a static cache. It then matches each saved value to a table entry by serialized name, writes
 * morph weights straight to the renderer, and gathers bone offsets into a list that it hands to
 * the loader at the end. The facial expression methods look up entries of the second table by
 * index and rely on that same cache, so they only act after ApplyCustomisationSliders has run for
 * the same LOD and clothing pair. CalculateBlendShapeIndex does all name-to-index matching,
 * ignoring case, with an optional per-call memo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;

/// <summary>
/// All state here is static and shared by every avatar in the process, so the blend shape cache
/// below outlives any single mesh or renderer.
/// </summary>
[Serializable]
internal class CustomisationSliderData
{
	/// <summary>
	/// Blend shape names per LOD and clothing pair, filled the first time ApplyCustomisationSliders
	/// sees that pair and never cleared or replaced here. Each array position equals the mesh's
	/// blend shape index, which is the index SetBlendShapeWeight takes. Any later mesh with the
	/// same pair is assumed to share this name order, because its own names are never read.
	/// </summary>
	private static readonly Dictionary<SWTuple<int, ClothingLOD>, string[]> BlendShapeDefinitions = new Dictionary<SWTuple<int, ClothingLOD>, string[]>();

	/// <summary>
	/// Body and face sliders, matched to saved player data by their first argument, the serialized
	/// name, so renaming an entry orphans stored values for it. The third and fourth arguments are
	/// read by prefix in ApplyCustomisationSliders. Plain names are blend shapes for the positive
	/// and negative directions. For 'bone.scale.' and 'bone.pos.' entries, the text after the last
	/// dot names a bone, and the fourth argument names the right-side twin or is empty for a single
	/// bone. Only 'bone.pos.' entries pass the direction vector read as LengthAxis.
	/// </summary>
	public static CustomisationSlider[] Sliders = new CustomisationSlider[95]
	{
		new CustomisationSlider("FaceShpae", "Face Shape", "Face_square", "Face_round", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("CheekShape", "Face Width", "Face_fat", "Face_skinny", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("FaceLength", "Face Length", "Face_long", "Face_short", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("Forehead", "Forehead Shape", "Forehead_rounded", "Forehead_flat", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("ForeheadDepth", "Forehead Depth", "Forehead_up", "Forehead_down", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("CheekHeight", "Cheek Height", "Cheekbones_high", "Cheekbones_low", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("CheekWidth", "Cheek Width", "Cheekbones_wide", "Cheekbones_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("JawShape", "Jaw Shape", "Jaw_square", "Jaw_triangle", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("JawWidth", "Chin Width", "Jaw_wide", "Jaw_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("JawHeight", "Chin Height", "Jaw_high", "Jaw_low", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("Eyebrow_Height", "Eyebrow Height", "Eyebrow_up", "Eyebrow_down", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EyebrowHeight", "Eyebrow Depth", "Eyebrow_high", "Eyebrow_low", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EyeHeight", "Eye Position", "Eyes_high", "Eyes_low", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EyeSpacing", "Eye Spacing", "Eyes_spacing_far", "Eyes_spacing_close", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EyeSize", "Eye Size", "Eyes_bigger", "Eyes_smaller", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EyeWidth", "Eye Width", "Eyes_wide", "Eyes_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EyeInside", "Inner Canthus", "Eyes_insidedown", "Eyes_insideup", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EyeOutside", "Outer Canthus", "Eyes_outsidedown", "Eyes_outsideup", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("Eyelash", "Eyelash", "Eyelash_long", "Eyelash_short", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("NoseWidth", "Nose Width", "Nose_wide", "Nose_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("NoseHeight", "Nose Depth", "Nose_high", "Nose_low", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("NoseLength", "Nose Height", "Nose_long", "Nose_short", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("NoseShape", "Nose Shape", "Nose_hawk", "Nose_upturned", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("NoseHeadShape", "Nose Tip Shape", "Nose_stereo", "Nose_mellow", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("NoseWingWidth", "Nostril Width", "Nose_wing_wide", "Nose_wing_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("MouthWidth", "Mouth Width", "Mouth_wide", "Mouth_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("MouthHeight", "Mouth Height", "Mouth_high", "Mouth_low", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("MouthDepth", "Mouth Depth", "MouthDepth_in", "MouthDepth_out", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("LipUpperWide", "Lip Upper Wide", "Lip_upper_wide", "Lip_upper_narrow", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("LipUpperThick", "Lip Upper Thick", "Lip_upper_thick", "Lip_upper_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("LipLowerWide", "Lip Lower Wide", "Lip_lower_wide", "Lip_lower_narrow", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("LipLowerThick", "Lip Lower Thick", "Lip_lower_thick", "Lip_lower_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("Smiling", "Smile", "Mouth_smiling", "Mouth_not_smiling", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EarHeight", "Ear Height", "Ears_high", "Ears_low", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EarWidth", "Ear Width", "Ears_wide", "Ears_thin", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("Earlobe", "Earlobe", "Earlobe_detach", "Earlobe_attachment", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("EarElf", "Ear Shape", "EarElfUp", "EarElfDown", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("Bodybuilder", "Muscular", "Bodybuilder", "", usesMorphs: false, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("Fitness", "Toned", "Fitness", "", usesMorphs: false, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("Heavy", "Grand", "Heavy", "", usesMorphs: false, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("Thin", "Lean", "Thin", "", usesMorphs: false, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SkullHeight", "Skull Height", "Skull_Height_L", "Skull_Height_S", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("SkullWidth", "Skull Width", "Skull_Width_L", "Skull_Width_S", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("SkullDepth", "Skull Depth", "Skull_Depth_L", "Skull_Depth_S", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("NeckSize", "Neck Size", "Neck_Size_L", "Neck_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("ShoulderSize", "Shoulder Size", "Shoulder_Size_L", "Shoulder_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Torso),
		new CustomisationSlider("UpperArmSize", "Upper Arm Size", "Upper_Arm_Size_L", "Upper_Arm_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Arm),
		new CustomisationSlider("ForearmSize", "Forearm Size", "Forearm_Size_L", "Forearm_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Arm),
		new CustomisationSlider("WristSize", "Wrist Size", "Wrist_Size_S", "Wrist_Size_L", usesMorphs: true, CustomisationSlider.CameraFocus.Arm),
		new CustomisationSlider("ElbowThin", "Elbow Thin", "Elbow_Thin_S", "Elbow_Thin_L", usesMorphs: true, CustomisationSlider.CameraFocus.Arm),
		new CustomisationSlider("HandThickness", "Hand Thickness", "Hand_Thickness_L", "Hand_Thickness_S", usesMorphs: true, CustomisationSlider.CameraFocus.Arm),
		new CustomisationSlider("HandTone", "Hand Tone", "Hand_Tone_L", "Hand_Tone_S", usesMorphs: true, CustomisationSlider.CameraFocus.Arm),
		new CustomisationSlider("FingerWidth", "Finger Width", "Finger_Width_L", "Finger_Width_S", usesMorphs: true, CustomisationSlider.CameraFocus.Arm),
		new CustomisationSlider("BustProximity", "Bust Proximity", "Bust_Proximity_S", "Bust_Proximity_L", usesMorphs: true, CustomisationSlider.CameraFocus.Torso),
		new CustomisationSlider("BustSize", "Bust Size", "Bust_Size_L", "Bust_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Torso),
		new CustomisationSlider("ChestDepth", "Chest Depth", "Chest_Depth_L", "Chest_Depth_S", usesMorphs: true, CustomisationSlider.CameraFocus.Torso),
		new CustomisationSlider("PectoralSize", "Pectoral Size", "Pectoral_Size_L", "Pectoral_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Torso),
		new CustomisationSlider("PectoralHeight", "Pectoral Height", "Prctoral_Height_L", "Prctoral_Height_S", usesMorphs: true, CustomisationSlider.CameraFocus.Torso),
		new CustomisationSlider("AbdomenMiddle", "Abdominals Middle", "Abdomen_Middle_L", "Abdomen_Middle_S", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("AbdomenDepth", "Abdominal Depth", "Abdomen_Depth_L", "Abdomen_Depth_S", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("WaistWidth", "Waist Width", "Waist_Width_L", "Waist_Width_S", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("HipSize", "Hip Size", "Hip_Size_L", "Hip_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("GlutesSize", "Booty Size", "Glutes_Size_L", "Glutes_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("GlutesHeight", "Booty Height", "Glutes_Height_L", "Glutes_Height_S", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("LoveHandles", "Handles", "Love_Handles_L", "Love_Handles_S", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("ThighSize", "Thigh Size", "Thigh_Size_L", "Thigh_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Leg),
		new CustomisationSlider("KneeTone", "Knee Tone", "Knee_Tone_S", "Knee_Tone_L", usesMorphs: true, CustomisationSlider.CameraFocus.Leg),
		new CustomisationSlider("ShinSize", "Shin Size", "Shin_Size_L", "Shin_Size_S", usesMorphs: true, CustomisationSlider.CameraFocus.Leg),
		new CustomisationSlider("AnkleTone", "Ankle Tone", "Ankle_Tone_S", "Ankle_Tone_L", usesMorphs: true, CustomisationSlider.CameraFocus.Foot),
		new CustomisationSlider("FootThickness", "Foot Thickness", "Foot_Thickness_L", "Foot_Thickness_S", usesMorphs: true, CustomisationSlider.CameraFocus.Foot),
		new CustomisationSlider("FootTone", "Foot Tone", "Foot_Tone_L", "Foot_Tone_S", usesMorphs: true, CustomisationSlider.CameraFocus.Foot),
		new CustomisationSlider("ToeWidth", "Toe Width", "Toe_Width_L", "Toe_Width_S", usesMorphs: true, CustomisationSlider.CameraFocus.Foot),
		new CustomisationSlider("SBoneHead", "Head Size", "bone.scale.Head", "", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("SBoneNeck", "Neck Size", "bone.scale.Neck", "", usesMorphs: true, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("SBoneShoulder", "Shoulder Size", "bone.scale.LeftShoulder", "bone.scale.RightShoulder", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SBoneArm", "Arm Size", "bone.scale.LeftArm", "bone.scale.RightArm", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SBoneForearm", "Forearm Size", "bone.scale.LeftForeArm", "bone.scale.RightForeArm", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SBoneHand", "Hand Size", "bone.scale.LeftHand", "bone.scale.RightHand", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SBoneSpine", "Spine Size", "bone.scale.Spine", "", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SBoneChest", "Chest Size", "bone.scale.Chest", "", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SBoneUpperLeg", "Upper Leg Size", "bone.scale.LeftUpLeg", "bone.scale.RightUpLeg", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody),
		new CustomisationSlider("SBoneLowerLeg", "Lower Leg Size", "bone.scale.LeftLeg", "bone.scale.RightLeg", usesMorphs: true, CustomisationSlider.CameraFocus.Foot),
		new CustomisationSlider("SBoneFoot", "Feet Size", "bone.scale.LeftFoot", "bone.scale.RightFoot", usesMorphs: true, CustomisationSlider.CameraFocus.Foot),
		new CustomisationSlider("SBoneToes", "Toes Size", "bone.scale.LeftToes", "bone.scale.RightToes", usesMorphs: true, CustomisationSlider.CameraFocus.Foot),
		new CustomisationSlider("PBoneHead", "Head Position", "bone.pos.Head", "", usesMorphs: true, CustomisationSlider.CameraFocus.Head, Vector3.up * 0.2f),
		new CustomisationSlider("PBoneNeck", "Neck Length", "bone.pos.Neck", "", usesMorphs: true, CustomisationSlider.CameraFocus.Head, Vector3.up * 0.2f),
		new CustomisationSlider("PBoneForearm", "Forearm Length", "bone.pos.LeftForeArm", "bone.pos.RightForeArm", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody, Vector3.right * 0.75f),
		new CustomisationSlider("PBoneHand", "Hand Position", "bone.pos.LeftHand", "bone.pos.RightHand", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody, Vector3.right * 0.2f),
		new CustomisationSlider("PBoneSpine", "Spine Length", "bone.pos.Spine", "", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody, Vector3.up * 0.5f),
		new CustomisationSlider("PBoneChest", "Chest Length", "bone.pos.Chest", "", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody, Vector3.up * 0.25f),
		new CustomisationSlider("PBoneUpperLeg", "Thigh Length", "bone.pos.LeftUpLeg", "bone.pos.RightUpLeg", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody, Vector3.up * -1f),
		new CustomisationSlider("PBoneLowerLeg", "Leg Length", "bone.pos.LeftLeg", "bone.pos.RightLeg", usesMorphs: true, CustomisationSlider.CameraFocus.Foot, Vector3.up * 0.8f * -1f),
		new CustomisationSlider("PBoneFoot", "Feet Length", "bone.pos.LeftFoot", "bone.pos.RightFoot", usesMorphs: true, CustomisationSlider.CameraFocus.Foot, Vector3.up * 0.5f * -1f),
		new CustomisationSlider("PBoneToes", "Toes Length", "bone.pos.LeftToes", "bone.pos.RightToes", usesMorphs: true, CustomisationSlider.CameraFocus.Foot, Vector3.forward * 0.2f),
		new CustomisationSlider("PBoneHips", "Feet Floor Offset", "bone.pos.Hips", "", usesMorphs: true, CustomisationSlider.CameraFocus.WholeBody, Vector3.up * 1.5f)
	};

	/// <summary>
	/// Expression shapes addressed by array position rather than name, so the indexes callers pass
	/// depend on this order. Only PositiveAxis is read, and it must equal a whole mesh blend shape
	/// name, prefix included, apart from letter case; for example 'Facial.Jaw_open' matches a shape
	/// named 'facial.jaw_open'.
	/// </summary>
	public static CustomisationSlider[] FacialSliders = new CustomisationSlider[36]
	{
		new CustomisationSlider("eyes_lookLeft", "", "Facial.Eyes_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("eyes_lookRight", "", "Facial.Eyes_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("eyes_lookUp", "", "Facial.Eyes_up", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("eyes_lookDown", "", "Facial.Eyes_down", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("eyes_leftEye_blink", "", "Facial.Leye_close", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("eyes_rightEye_blink", "", "Facial.Reye_close", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("eyes_leftEye_wide", "", "Facial.Leye_wideopen", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("eyes_rightEye_wide", "", "Facial.Reye_wideopen", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("brows_leftBrow_up", "", "Facial.Leyebrow_up", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("brows_leftBrow_down", "", "Facial.Leyebrow_down", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("brows_rightBrow_up", "", "Facial.Reyebrow_up", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("brows_rightBrow_down", "", "Facial.Reyebrow_down", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("brows_midBrows_up", "", "Facial.Midbrows_up", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("brows_midBrows_down", "", "Facial.Midbrows_down", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("jaw_open", "", "Facial.Jaw_open", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("jaw_left", "", "Facial.Jaw_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("jaw_right", "", "Facial.Jaw_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_up", "", "Facial.Mouth_up", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_down", "", "Facial.Mouth_down", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_left", "", "Facial.Mouth_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_right", "", "Facial.Mouth_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_leftMouth_smile", "", "Facial.Smile_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_rightMouth_smile", "", "Facial.Smile_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_leftMouth_frown", "", "Facial.Frown_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_rightMouth_frown", "", "Facial.Frown_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_leftMouth_stretch", "", "Facial.Mouthstretch_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_rightMouth_stretch", "", "Facial.Mouthstretch_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_leftMouth_narrow", "", "Facial.Mouthnarrow_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_rightMouth_narrow", "", "Facial.Mouthnarrow_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_upperLip_left_up", "", "Facial.Uplipup_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_upperLip_right_up", "", "Facial.Uplipup_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_lowerLip_left_down", "", "Facial.Lowerlipdown_left", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_lowerLip_right_down", "", "Facial.Lowerlipdown_right", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_phoneme_ch", "", "Mouth_anim.Mouth_j_ch", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_phoneme_mbp", "", "Mouth_anim.Mouth_bp", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head),
		new CustomisationSlider("mouth_phoneme_oo", "", "Mouth_anim.Mouth_ooo_w_q", "", usesMorphs: false, CustomisationSlider.CameraFocus.Head)
	};

	/// <summary>
	/// Returns the mesh blend shape index for the facial entry at index, using the cached names of
	/// this LOD and clothing pair. It returns -1 when that pair has not been cached yet or when
	/// index is past the table end. The lookup result is passed back without the range check
	/// SetFacialExpressionWeight applies, so callers get whatever CalculateBlendShapeIndex reports
	/// for an unmatched name.
	/// </summary>
	public static int GetFacialShapeIndex(int lod, ClothingLOD clothingType, int index)
	{
		SWTuple<int, ClothingLOD> key = new SWTuple<int, ClothingLOD>(lod, clothingType);
		// Only the upper bound of index is checked; a negative index passes this test and the
		// array access below throws.
		if (BlendShapeDefinitions.ContainsKey(key) && index < FacialSliders.Length)
		{
			string[] blendShapeNames = BlendShapeDefinitions[key];
			CustomisationSlider customisationSlider = FacialSliders[index];
			// Null turns off the memo, so every call scans the whole name array again.
			int num = CalculateBlendShapeIndex(customisationSlider.PositiveAxis, blendShapeNames, null);
			return num;
		}
		return -1;
	}

	/// <summary>
	/// Writes value, unchanged, as the weight of one facial shape on renderer. Nothing is written
	/// if the LOD and clothing pair has no cached names, if index is out of range, or if the shape
	/// name is not found; each of these cases is only logged, never thrown.
	/// </summary>
	public static void SetFacialExpressionWeight(int lod, ClothingLOD clothingType, SkinnedMeshRenderer renderer, int index, float value)
	{
		SWTuple<int, ClothingLOD> key = new SWTuple<int, ClothingLOD>(lod, clothingType);
		if (BlendShapeDefinitions.ContainsKey(key) && index < FacialSliders.Length)
		{
			string[] array = BlendShapeDefinitions[key];
			CustomisationSlider customisationSlider = FacialSliders[index];
			int num = CalculateBlendShapeIndex(customisationSlider.PositiveAxis, array, null);
			// The index is checked against the cached names, not against the mesh renderer is
			// showing, so this relies on renderer using the same shape layout as the mesh that was
			// cached.
			if (num >= 0 && num < array.Length)
			{
				renderer.SetBlendShapeWeight(num, value);
			}
			else
			{
				Debug.Log("ApplyFacialExpressionSlider: missing animation anme = " + customisationSlider.SerializedName + " value = " + value);
			}
		}
		else
		{
			Debug.Log("ApplyFacialExpressionSlider: invalid slider index = " + index + " value = " + value);
		}
	}

	/// <summary>
	/// Applies every recognised player slider to renderer. Morph sliders are written at once as
	/// blend shape weights, while bone sliders become BoneSlider entries passed together to
	/// mainLoader.SetBoneSliders at the end. That final call happens on every run except the null
	/// renderer case, even when no bone entry was built.
	/// </summary>
	public static void ApplyCustomisationSliders(int lod, ClothingLOD clothingType, Mesh mesh, SkinnedMeshRenderer renderer, PlayerSliderData[] playerSliders, AvatarLoaderBaseInternal mainLoader)
	{
		// Checked before anything else, so a null renderer leaves the cache, the weights and the
		// loader's bone sliders untouched.
		if (renderer == null)
		{
			Debug.LogError("ERROR - Cannot apply sliders if renderer is null!");
			return;
		}
		string[] array;
		// The first call for a pair caches the names read from mesh; later calls ignore mesh
		// entirely and reuse the cached array.
		if (BlendShapeDefinitions.ContainsKey(new SWTuple<int, ClothingLOD>(lod, clothingType)))
		{
			array = BlendShapeDefinitions[new SWTuple<int, ClothingLOD>(lod, clothingType)];
		}
		else
		{
			array = new string[mesh.blendShapeCount];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = mesh.GetBlendShapeName(i);
			}
			BlendShapeDefinitions.Add(new SWTuple<int, ClothingLOD>(lod, clothingType), array);
		}
		// Collects bone offsets for all sliders in this run; 40 is only the starting capacity and
		// the list grows past it if needed.
		List<BoneSlider> list = new List<BoneSlider>(40);
		// Per-call memo from shape name to index, shared by all sliders in this run and discarded
		// when the method returns.
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		for (int j = 0; j < playerSliders.Length; j++)
		{
			PlayerSliderData srcSlider = playerSliders[j];
			// Linear search of the slider table by serialized name; a saved name with no entry is
			// skipped without any log. Duplicate saved names are each applied, so later blend
			// shape weights overwrite earlier ones and bone entries are added once per duplicate.
			CustomisationSlider customisationSlider = Sliders.FirstOrDefault((CustomisationSlider x) => x.SerializedName == srcSlider.SliderName);
			if (customisationSlider == null)
			{
				continue;
			}
			string axisPos = customisationSlider.PositiveAxis;
			string axisNeg = customisationSlider.NegativeAxis;
			// Bone paths use the value as a fraction of 100: 50 gives 0.5 and -100 gives -1. The
			// blend shape path further down uses the raw value instead.
			float num = srcSlider.SliderValue / 100f;
			// Any 'bone.' axis takes only the bone path and never touches blend shapes; one that
			// is neither 'bone.pos.' nor 'bone.scale.' produces nothing at all.
			if (axisPos.StartsWith("bone."))
			{
				if (axisPos.StartsWith("bone.pos."))
				{
					// The offset is LengthAxis scaled by 0.15 and by the fraction. Example:
					// PBoneForearm has LengthAxis (0.75, 0, 0), so a value of 50 gives (0.75 *
					// 0.15 * 0.5, 0, 0) = (0.05625, 0, 0). v is the same vector with X negated,
					// (-0.05625, 0, 0), mirroring the offset for the other side.
					Vector3 vector = customisationSlider.LengthAxis * 0.15f * num;
					Vector3 v = Vector3.Scale(vector, new Vector3(-1f, 1f, 1f));
					if (!string.IsNullOrEmpty(axisPos))
					{
						// The bone name is the text after the last dot; for example
						// 'bone.pos.LeftForeArm' looks for a bone named 'LeftForeArm', and the
						// first bone in renderer.bones with that exact name is used.
						Transform transform = renderer.bones.FirstOrDefault((Transform x) => x.name == axisPos.Substring(axisPos.LastIndexOf('.') + 1));
						if (transform != null)
						{
							// Axis strings containing 'Right' get the unmirrored offset and all
							// others get the X-negated one, so single-bone entries such as
							// PBoneHead also receive v. With a pure up or forward LengthAxis, X is
							// zero and the two vectors are equal.
							BoneSlider item = new BoneSlider
							{
								IsScaled = false,
								PositionDifferential = (axisPos.Contains("Right") ? vector : v),
								TargetBone = transform
							};
							list.Add(item);
						}
						else
						{
							// A missing bone is logged and skipped; the twin bone is still tried.
							Debug.Log($"Unable to find bone (+): {axisPos}");
						}
					}
					// Here NegativeAxis is the right-side twin, or empty for single bones such as
					// Head or Spine, in which case only one entry is built.
					if (!string.IsNullOrEmpty(axisNeg))
					{
						Transform transform2 = renderer.bones.FirstOrDefault((Transform x) => x.name == axisNeg.Substring(axisNeg.LastIndexOf('.') + 1));
						if (transform2 != null)
						{
							BoneSlider item2 = new BoneSlider
							{
								IsScaled = false,
								PositionDifferential = (axisNeg.Contains("Right") ? vector : v),
								TargetBone = transform2
							};
							list.Add(item2);
						}
						else
						{
							Debug.Log($"Unable to find bone (-): {axisNeg}");
						}
					}
				}
				// Position sliders leave the loop here; only scale sliders go on to the code
				// below.
				if (!axisPos.StartsWith("bone.scale."))
				{
					continue;
				}
				// The scale offset is uniform: the fraction times 0.2 on each axis. A value of 50
				// gives (0.1, 0.1, 0.1) and -100 gives (-0.2, -0.2, -0.2). Left and right bones
				// receive the same vector, with no mirroring.
				Vector3 one = Vector3.one * num * 0.2f;
				if (!string.IsNullOrEmpty(axisPos))
				{
					Transform transform3 = renderer.bones.FirstOrDefault((Transform x) => x.name == axisPos.Substring(axisPos.LastIndexOf('.') + 1));
					if (transform3 != null)
					{
						BoneSlider item3 = new BoneSlider
						{
							IsScaled = true,
							ScaleDifferential = one,
							TargetBone = transform3
						};
						list.Add(item3);
					}
					else
					{
						Debug.Log($"Unable to find bone (+2): {axisPos}");
					}
				}
				if (!string.IsNullOrEmpty(axisNeg))
				{
					Transform transform4 = renderer.bones.FirstOrDefault((Transform x) => x.name == axisNeg.Substring(axisNeg.LastIndexOf('.') + 1));
					if (transform4 != null)
					{
						BoneSlider item4 = new BoneSlider
						{
							IsScaled = true,
							ScaleDifferential = one,
							TargetBone = transform4
						};
						list.Add(item4);
					}
					else
					{
						Debug.Log($"Unable to find bone (-2): {axisNeg}");
					}
				}
				// Ends the bone path so that scale sliders never fall through to the blend shape
				// code.
				continue;
			}
			// num2 is the weight for the positive shape and num3 the weight for the negative one.
			// Both start at 0, so the direction not chosen is reset to 0 on each run.
			float num2 = 0f;
			float num3 = 0f;
			float sliderValue = srcSlider.SliderValue;
			// Positive values, and any value on a one-direction slider, go to the positive shape
			// as a magnitude; zero or negative values on a two-direction slider go to the negative
			// shape. Example: -40 on FaceShpae gives Face_square 0 and Face_round 40, while -40 on
			// a one-direction slider gives its only shape 40. A value of 0 on a two-direction
			// slider sets both shapes to 0.
			if (sliderValue > 0f || !customisationSlider.UsesBothAxis)
			{
				num2 = Math.Abs(sliderValue);
			}
			else
			{
				num3 = Math.Abs(sliderValue);
			}
			// The negative shape is only written when the positive one was found, so a missing
			// positive shape leaves both weights as they were.
			int num5 = CalculateBlendShapeIndex(customisationSlider.PositiveAxis, array, dictionary);
			if (num5 >= 0 && num5 < array.Length)
			{
				renderer.SetBlendShapeWeight(num5, num2);
				if (customisationSlider.UsesBothAxis)
				{
					// An unmatched negative name is skipped here without a log, unlike the facial
					// path, which logs its misses.
					int num6 = CalculateBlendShapeIndex(customisationSlider.NegativeAxis, array, dictionary);
					if (num6 >= 0 && num6 < array.Length)
						renderer.SetBlendShapeWeight(num6, num3);
				}
			}
		}
		// Called once per run after all sliders are processed, with an empty array when no bone
		// slider matched a bone.
		mainLoader.SetBoneSliders(list.ToArray());
	}

	/// <summary>
	/// Maps a shape name to its position in shapeDefinitions through ObjectSpawner.FillArray,
	/// comparing names case-insensitively after invariant lowercasing. When cachedLUT is given,
	/// results are both looked up in it and stored in it under the exact name string. Results for
	/// names that did not match are stored too, so a repeated miss in the same run is not searched
	/// again.
	/// </summary>
	private static int CalculateBlendShapeIndex(string name, string[] shapeDefinitions, Dictionary<string, int> cachedLUT)
	{
		// Memo keys are case-sensitive even though the comparison below is not, so 'Face_square'
		// and 'face_square' get separate cache entries that resolve to the same index.
		if (cachedLUT != null && cachedLUT.ContainsKey(name))
		{
			return cachedLUT[name];
		}
		// Both strings are lowercased again for every element tested, so one lookup costs work in
		// proportion to the number of shapes times the name length.
		int result = ObjectSpawner.FillArray(shapeDefinitions, (string x) => x.ToLowerInvariant() == name.ToLowerInvariant());
		if (cachedLUT != null)
		{
			cachedLUT[name] = result;
		}
		return result;
	}
}
