namespace IXRIRIO.View4;

static class ApplicationConfiguration
{
    /// <summary>
    /// Initializes the application.
    /// </summary>
    public static void Initialize()
    {
        // These calls must run before the first Windows Forms window is created, or they take no
        // effect.
        System.Windows.Forms.Application.EnableVisualStyles();
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

        /* set default font 
         * .NET selects a default font, based on the operating system's language.
         * This code segment overrides the default font. 
         */
        System.Windows.Forms.Application.SetHighDpiMode(System.Windows.Forms.HighDpiMode.SystemAware);
        // The fixed font and point size keep Windows Forms layouts the same whatever the system
        // language's default font is.
        System.Windows.Forms.Application.SetDefaultFont(new System.Drawing.Font(new System.Drawing.FontFamily("Microsoft Sans Serif"), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point));
    }
}
