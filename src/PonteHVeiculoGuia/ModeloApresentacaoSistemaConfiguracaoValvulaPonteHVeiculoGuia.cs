/*
 * Supports a screen that keeps no state of its own. It exposes the injected sprayer and
 * guide-vehicle controllers unchanged for the view to bind to, plus a back command that pops this
 * screen from the navigation controller. Its run start and finish hooks do nothing, so nothing is
 * subscribed to or released over its lifetime.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using SolribexExtensions = Solribex.Presentation.View.UseCase.SolribexExtensions;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

public class ModeloApresentacaoSistemaConfiguracaoValvulaPonteHVeiculoGuia : PresentationModelBase<Void, Void>
{
    private readonly NavigationController navigationController;
    private ICommand comandoVoltar;

    public ModeloApresentacaoSistemaConfiguracaoValvulaPonteHVeiculoGuia(
        NavigationController navigationController,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia,
        ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH)
    {
        this.navigationController = navigationController;
        ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

        // Assigned through the property rather than the field, so the field is set before any
        // binding reads it.
        ComandoVoltar = new SynchronizedCommand(Voltar);
    }

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        // The setter is public so the view side can swap the command. An equal command is ignored,
        // and any other one notifies bindings.
        set
        {
            if (Equals(comandoVoltar, value))
                return;

            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH { get; }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Void input)
    {
        return Task.CompletedTask;
    }

    private async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }
}
