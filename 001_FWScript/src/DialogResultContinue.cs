namespace FW_Script
{
    /// <summary>
    /// The pages answer DialogResult.Continue, which .NET Framework's enum lacks; Ignore stands in
    /// for it, as no page uses Ignore otherwise.
    /// </summary>
    public static class DialogResultContinue
    {
        extension(DialogResult)
        {
            public static DialogResult Continue => DialogResult.Ignore;
        }
    }
}
