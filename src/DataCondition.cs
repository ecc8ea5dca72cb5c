/// <summary>
/// Base for gating conditions; subclasses supply the raw check and the constructor flag decides
/// whether it must hold or fail.
/// </summary>
public abstract class DataCondition {
	// Condition result will be compared via == to this value
	protected bool _needsToBeTrue;

	protected abstract bool CheckCondition();

	public DataCondition(bool needsToBeTrue) {
		_needsToBeTrue = needsToBeTrue;
	}

	public bool IsConditionMet() {
		// With needsToBeTrue false the condition is met when the check fails.
		return CheckCondition() == _needsToBeTrue;
	}
}
