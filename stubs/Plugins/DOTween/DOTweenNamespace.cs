// Stands in for DOTween (DG.Tweening): the scripts import the namespace but call nothing in it,
// so only the namespace is declared.
namespace DG.Tweening
{
}
