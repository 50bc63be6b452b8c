/*
 * Question-and-answer entry held as a title string and a content string.
 */
namespace DALDAREX.Viewer.Common.Features.Support
{
    public class FAQItem
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
