/*
 * Backs a status screen that exposes two controller models, received at construction, as read-only
 * properties. It also offers a back command that pops this screen from the navigation controller.
 * Starting and finishing a run do nothing, so the properties keep pointing at the same controller
 * objects for the life of the model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

public class ModeloApresentacaoConfiguracaoSistemaStatusPonteHVeiculoGuia :
    PresentationModelBase<Void, Void>
{
    private readonly NavigationController
        navigationController;


    public ModeloApresentacaoConfiguracaoSistemaStatusPonteHVeiculoGuia(Bus bus, MessageDialog messageDialog, NavigationController navigationController, SynchronizationContext synchronizationContext, ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
    {
        this.navigationController = navigationController;
        ModeloAplicacaoControladorPulverizacaoPonteH =
            modeloAplicacaoControladorPulverizacaoPonteH;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

        ComandoVoltar = new SynchronizedCommand(Voltar);
    }

    private ICommand comandoVoltar;

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            if (Equals(comandoVoltar, value)) return;
            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    /// <summary>
    /// Get-only and set once in the constructor, so a view bound to it sees the same instance
    /// throughout. Changes inside that object raise no notification from this model.
    /// </summary>
    public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH
    {
        get;
    }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia
    {
        get;
    }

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
