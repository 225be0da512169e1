using System.Threading.Tasks;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoNenhum;

/// <summary>
/// Placeholder with no state or behaviour.
/// Screen of the H-bridge sprayer without a vehicle, opened by the sprayer selector with the device session.
/// </summary>
public class ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum : PresentationModelBase<SessaoDoDispositivo, Void>
{
    public ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum()
    {
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(SessaoDoDispositivo input)
    {
        return Task.CompletedTask;
    }
}
