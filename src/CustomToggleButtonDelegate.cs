// Told by a CustomToggleButton that it was turned on; data is the button's tk2dUIItem.
public interface CustomToggleButtonDelegate
{
	void customToggleButtonDidTurnedOn(object data);
}
