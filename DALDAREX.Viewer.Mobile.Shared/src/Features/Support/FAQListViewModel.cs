/*
 * Supplies the support screen's frequently asked questions as a fixed, in-code list of title and
 * content pairs. The constructor fills the list at once through SetFAQItems. SetFAQItems assigns
 * the public property, so a change notification goes out. Nothing else in the class fetches, adds
 * or edits entries, and the mediator is only handed to the base class.
 */
using System.Collections.Generic;
using DALDAREX.Viewer.Common.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.Mediator;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class FAQListViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field, written only through FAQItems so that every replacement notifies
        /// bindings.
        /// </summary>
        private List<FAQItem> faqItems;
        /// <summary>
        /// Assigning a new list raises PropertyChanged, but adding or removing items on the
        /// returned List&lt;T&gt; does not, since List&lt;T&gt; sends no collection change events.
        /// To make a view refresh after changing entries, assign a whole new list.
        /// </summary>
        public List<FAQItem> FAQItems 
        {
            get => faqItems;
            set
            {
                faqItems = value;
                OnPropertyChanged(nameof(FAQItems));
            }
        }

        /// <summary>
        /// The list is filled here, so it is already populated before any page can bind to this
        /// instance.
        /// </summary>
        public FAQListViewModel(IAsyncMediator mediator) : base(mediator)
        {
            SetFAQItems();
        }

        /// <summary>
        /// Builds every entry in the order written below, and the list keeps that order for
        /// whatever view shows it.
        /// </summary>
        private void SetFAQItems()
        {
            // Goes through the property rather than the field, so the notification is raised even
            // though this runs inside the constructor.
            FAQItems=new List<FAQItem>()
            {
                new FAQItem()
                {
                    // Each content string is joined with + across source lines, so every piece
                    // must end with a space or the words run together. Line breaks are mixed: some
                    // entries use "\r" with "\t" after a dash for bullet indents, others use "\n"
                    // with leading spaces. How each renders depends on the label that shows it, so
                    // keep an entry's existing style when editing it. FAQContentPage shows the
                    // title and content unchanged.
                    Title = "I am not getting any video, what’s up?",
                    Content = "There are a couple items that can come into play here:\r" +
                      "\r-\tIndividual Connection or Firewall: Double check your phones ASU Signal Strength via " +
                      "the bar indicator at the top of the phone. Also, if you are at a workplace that may have " +
                      "increased firewall settings, disconnect from the Wi-Fi and try using your phones 3G/4G " +
                      "connection so you will be able to bypass such work place limitations. " +
                      "\r\r-\tIf you are still unsuccessful with the above, contact us via support ticket and " +
                      "one of our agents will check into system streaming settings, school internet/bandwidth, " +
                      "specific camera, etc. We are on standby to assist however we can!"
                },
                new FAQItem()
                {
                    Title = "Why are there set logins and sessions for each day?",
                    Content = "Traffic control is a feature made available to schools to accommodate available bandwidth " +
                     "speeds (optimize end user viewing quality) and for best security practices. Similar to an online " +
                     "banking session, your account will be timed out to assure no video feed is left unchecked. Your " +
                     "daily login allowance and allotted time are ultimately set by your schools administration. " +
                      "Please contact your schools administration for further information."
                },
                new FAQItem()
                {
                    Title = "How many people can register in my family?",
                    Content = "There is a limit of one account per person. Depending on the school’s policies, relatives can " +
                      "register for an account too."
                },
                new FAQItem()
                {
                    Title = "How can I change my username and/or password?",
                    Content = "Currently, to change your account information, you will need to contact pb&j TV to delete your " +
                      "current account and then register for a new one. Account activation will be much quicker previously " +
                      "authorized account status."
                },
                new FAQItem()
                {
                    Title = "Why can I login without a Password?",
                    Content = "To best balance both convenience and security, viewing access is granted via:" +
                     "\n  ·Encrypted username and password." +
                     "\n  ·and Unique Pin (created after login)." +
                     "\n  ·However, if user is viewing and is interrupted by a call, maps, etc, he/she can re-gain " +
                     "access to the video within 120 second time frame without re-logging into app and exhausting allotted session count. "
                },
                new FAQItem()
                {
                    Title = "How do I change my room access?",
                    Content = "If you are in need of a room/view change or would like to add a room/view to your " +
                     "account please visit our support tab located at the bottom of the main viewing page. Here, " +
                     "you will select the ‘Room Change’ icon, select your classroom, and submit your request. " +
                     "From there, our team will work to have your request authorized and then updated as soon as " +
                     "possible. Account updates can take up to 24 hours."
                },
                new FAQItem()
                {
                    Title = "… but I do not know which classroom my child’s.",
                    Content = "No worries! Provide your best guess and the school will place you in the correct classroom " +
                      "when they approve your registration request."
                },
                new FAQItem()
                {
                    Title = "Does pb&j TV provide a secure online viewing environment?",
                    Content = "The online security of pb&j families, their children, and child care personnel are our highest " +
                      "priority.  We will always strive to deliver a comprehensive and high-performance online " +
                      "viewing solution with an acute focus on keeping our customers’ data safe, their interactions " +
                      "secure, and their preschool protected. For more detailed information, please visit the " +
                      "Program Security section on our website."
                },
                new FAQItem()
                {
                    Title = "How did PB&J or Peanut Butter and Jelly TV really become THE name?",
                    Content = "Long story short – a pb&j sandwich was being made during the ‘what is going to be our name’ debate. " +
                      "Being that the founders are brothers, the debate was fierce... to say the least. Legend has it, " +
                      "the name was conceived mid bite! But historians are not 100% sure on how accurate that is because " +
                      "we all know how difficult it is to talk with a mouth full of peanut butter ;)" +
                      "\n\n" +
                      "\nThank you from all of us at PB&J for your support and for the opportunity to service you!"
                }
            };
        }
    }
}
