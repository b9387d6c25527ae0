// Stand-in for the GUIAnimator asset (UI animation): src only imports its namespace.
namespace GUIAnimator
{
}
