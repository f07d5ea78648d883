// Stand-in for the DOTween asset: three game files say "using DG.Tweening;" and call nothing of it,
// so only the namespace is here.
namespace DG.Tweening
{
    public static class DOTween { }
}
