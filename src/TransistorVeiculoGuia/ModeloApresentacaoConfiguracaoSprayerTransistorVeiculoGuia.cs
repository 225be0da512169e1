using System.Threading.Tasks;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.TransistorVeiculoGuia;

/// <summary>
/// Placeholder with no state or behaviour.
/// Screen of the transistor sprayer with a guided vehicle, opened by the sprayer selector with the device session.
/// </summary>
public class ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia : PresentationModelBase<SessaoDoDispositivo, Void>
{
    public ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia()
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
