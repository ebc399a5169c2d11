using EduUtils.Events;

/// <summary>
/// Mouse event that reports the clicked ticket.
/// </summary>
public class TicketMouseEvent : GenericMouseEvent<TrainTicketPrefabScript>
{
}
