// ArrangeSorter.cs imports these Silverlight namespaces without using them; declaring them lets it compile unchanged.
namespace System.Windows.Controls
{
}

namespace System.Windows.Media.Animation
{
}
