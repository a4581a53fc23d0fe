/*
 * Abstract base that marks analyser blocks which act as data loaders.
 */
namespace Normerix.Analyser.Blocks
{
    public abstract class LoadBlock : AnalyserBlock, ILoadBlock
    {
    }
}
