/// <summary>
/// Names the pointer events a control can report; numberOf equals how many come before it.
/// </summary>
public enum ClickedEvent
{
	clicked,
	pressed,
	held,
	released,
	entered,
	hover,
	exited,
	numberOf
}
