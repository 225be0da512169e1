/*
 * An empty class with only a parameterless constructor; it holds no state and has no behaviour.
 */
namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.TransistorVeiculoNenhum;

public class ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoNenhum
{
    public ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoNenhum()
    {
    }
}
