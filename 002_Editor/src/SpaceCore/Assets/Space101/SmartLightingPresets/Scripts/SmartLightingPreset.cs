// The preset asset type that the Smart Lighting window lists ("t:SmartLightingPreset").
public class SmartLightingPreset : SmartLightingPresetBaseInternal {
}
