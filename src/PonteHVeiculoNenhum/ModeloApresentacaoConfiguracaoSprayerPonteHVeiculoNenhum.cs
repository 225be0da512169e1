namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoNenhum;

/// <summary>
/// Placeholder with no state or behaviour.
/// </summary>
public class ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum
{
    public ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum()
    {
    }
}
