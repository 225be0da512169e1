namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.TransistorVeiculoGuia;

/// <summary>
/// Placeholder with no state or behaviour.
/// </summary>
public class ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia
{
    public ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia()
    {
    }
}
