// New-user-experience (tutorial) milestones the client reports.
public enum NUXEvent
{
	SocialPhotoTaken
}
