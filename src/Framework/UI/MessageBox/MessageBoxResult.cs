/// <summary>The answer a message box gives to its MessageBoxArgs.resultCallback.</summary>
public enum MessageBoxResult
{
    Yes,
    No,
}
