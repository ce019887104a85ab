public enum ClickedEvent
{
	clicked,
	held,
	released,
	entered,
	hover,
	exited,
	numberOf
}
