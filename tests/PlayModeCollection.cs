using Xunit;

// The engine stand-in's loop is one static world: tests that run frames go one at a time.
[CollectionDefinition("PlayMode", DisableParallelization = true)]
public class PlayModeCollection { }
