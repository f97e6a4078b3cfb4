/*
 * Registers external link views with OrderedViewsManager, wrapping each one in an ordered view
 * that passes visibility changes to the link's Show. Static links are added with order -1000 and
 * others with 0. Null links are ignored.
 */
namespace OBTAVEL
{
    public static class ExternalLinksManager
    {
        public static void AddLink(this IExternalLinkView externalLink)
        {
            if (externalLink != null)
                OrderedViewsManager.AddView(new ExternalLinkOrderedView(externalLink), externalLink.IsStatic ? -1000 : 0);
        }

        public static void DeleteLink(this IExternalLinkView externalLink)
        {
            if (externalLink != null)
                OrderedViewsManager.RemoveView(new ExternalLinkOrderedView(externalLink));
        }


        sealed class ExternalLinkOrderedView : IOrderedView
        {
            private IExternalLinkView view;

            public ExternalLinkOrderedView(IExternalLinkView view)
            {
                this.view = view;
            }

            /// <summary>
            /// Equality compares the wrapped view by reference, so the new wrapper made in
            /// DeleteLink equals the one AddLink passed in.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var other = obj as ExternalLinkOrderedView;
                return other != null && this.view == other.view;
            }

            public sealed override int GetHashCode()
            {
                return 555324344 + this.view.GetHashCode();
            }

            public void OnVisibilityChanged(bool visible)
            {
                this.view.Show(visible);
            }
        }
    }
}
