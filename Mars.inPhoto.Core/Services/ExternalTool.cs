namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// A program the user runs on photos: from the Actions menu on the selection, or on each
    /// processed file when it is a post-process tool. "%1" in the arguments stands for the files.
    /// </summary>
    public class ExternalTool
    {
        public string Title { get; set; }
        public string Program { get; set; }
        public string Arguments { get; set; }
        public bool PostProcess { get; set; }
    }
}
