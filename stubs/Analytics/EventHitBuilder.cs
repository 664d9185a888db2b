// Stand-in for the Google Analytics v4 plug-in's EventHitBuilder: an event hit's fields, set fluently.
public class EventHitBuilder
{
    public string eventCategory { get; private set; }
    public string eventAction { get; private set; }
    public string eventLabel { get; private set; }

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        this.eventCategory = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        this.eventAction = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        this.eventLabel = eventLabel;
        return this;
    }
}
