/*
 * Command carrying a submitter's name, email, preschool and story text, with no typed result.
 */
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Common.Features.ClassroomHero
{
    public class SubmitClassroomHeroCommand : ICommand
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Preschool { get; set; }
        public string MyHeroStory { get; set; }
    }
}
