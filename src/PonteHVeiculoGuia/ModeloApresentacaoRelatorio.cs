/*
 * Turns the sprayer controller's three indicator times into percentage strings for a report screen
 * and can fetch the current customer over the bus. OnRunStarting subscribes to
 * Indicadores.PropertyChanged and OnRunFinishing unsubscribes, so the percentages only follow the
 * controller while the screen runs. Each burst of indicator changes is reduced to at most one
 * recomputation per wall-clock second through timeIndicator. The customer search does nothing
 * until SetMonitorDispositivos has supplied a monitor whose selected entry has a work assigned.
 * ComandoVoltar pops this screen from the navigation controller.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using SolribexExtensions = Solribex.Presentation.View.UseCase.SolribexExtensions;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

public class ModeloApresentacaoRelatorio : PresentationModelBase<Void, Void>
{
    private readonly MessageDialog messageDialog;
    private readonly NavigationController navigationController;
    private readonly SynchronizationContext synchronizationContext;
    /// <summary>
    /// Second of the day, from 0 to 86399, of the last accepted indicator change. Because it starts
    /// at construction time, changes raised within that same second are skipped.
    /// </summary>
    private int timeIndicator = (int)DateTime.Now.TimeOfDay.TotalSeconds;

    /// <summary>
    /// The three percentage texts stay empty until the first accepted change arrives while
    /// RendimentoHectare is not null.
    /// </summary>
    private string trabalhadoPorcentagem = string.Empty;

    private string emTransladoPorcentagem = string.Empty;

    private string paradoPorcentagem = string.Empty;

    private ICommand comandoVoltar;

    private MonitorDispositivos? monitorDispositivos;

    private Cliente? cliente;

    public ICommand ComandoBuscarCliente { get; }

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            if (Equals(comandoVoltar, value))
                return;

            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    public MonitorDispositivos? MonitorDispositivos
    {
        get => monitorDispositivos;
        set
        {
            if (Equals(monitorDispositivos, value))
                return;

            monitorDispositivos = value;
            OnPropertyChanged(nameof(MonitorDispositivos));
        }
    }

    public string TrabalhadoPorcentagem
    {
        get => trabalhadoPorcentagem;
        private set
        {
            if (string.Equals(trabalhadoPorcentagem, value, StringComparison.Ordinal))
                return;

            trabalhadoPorcentagem = value;

            OnPropertyChanged(nameof(TrabalhadoPorcentagem));
        }
    }

    public string EmTransladoPorcentagem
    {
        get => emTransladoPorcentagem;
        private set
        {
            if (string.Equals(emTransladoPorcentagem, value, StringComparison.Ordinal))
                return;

            emTransladoPorcentagem = value;

            OnPropertyChanged(nameof(EmTransladoPorcentagem));
        }
    }

    public string ParadoPorcentagem
    {
        get => paradoPorcentagem;
        private set
        {
            if (string.Equals(paradoPorcentagem, value, StringComparison.Ordinal))
                return;

            paradoPorcentagem = value;

            OnPropertyChanged(nameof(ParadoPorcentagem));
        }
    }

    public Bus Bus { get; }

    public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH { get; }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    public Cliente? Cliente
    {
        get => cliente;
        private set
        {
            if (Equals(cliente, value))
                return;
            
            cliente = value;
            OnPropertyChanged(nameof(Cliente));
        }
    }

    public ModeloApresentacaoRelatorio(
        Bus bus,
        MessageDialog messageDialog,
        NavigationController navigationController,
        SynchronizationContext synchronizationContext,
        ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
    {
        ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

        Bus = bus;
        this.messageDialog = messageDialog;
        this.navigationController = navigationController;
        this.synchronizationContext = synchronizationContext;

        // TaskBuscarCliente is handed over as a method group returning Task. Voltar is passed as
        // an async void method.
        ComandoBuscarCliente = new SynchronizedCommand(TaskBuscarCliente);
        ComandoVoltar = new SynchronizedCommand(Voltar);
    }

    public void SetMonitorDispositivos(MonitorDispositivos monitor)
    {
        MonitorDispositivos = monitor;
    }

    public async Task TaskBuscarCliente()
    {
        // The monitor chain is only checked here, never read. The request itself takes the device
        // identity and the customer id from the sprayer controller's session configuration.
        if(MonitorDispositivos == null || MonitorDispositivos.MonitorDispositivosTrabalhando == null || MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado == null || MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado.Trabalho == null)
            return;
        
        ObterCliente message = new(ModeloAplicacaoControladorPulverizacaoPonteH.Identidade.IdentidadeDispositivo, ModeloAplicacaoControladorPulverizacaoPonteH.SessaoDoDispositivo.Configuracao.IdentidadeCliente);

        var result = await Bus.Send(message).WithSync();

        // Cliente changes only when the reply carries a value. Otherwise the warning is shown and
        // the previous customer stays on screen.
        if (result.TryGetValue(out Cliente? cliente, out AvisosCliente aviso))
        {
            Cliente = cliente;
        }
        else
        {
            // The warning's text is the dialog body, with "Cliente" as the title, at warning
            // level.
            await messageDialog.ShowAsync(aviso.ToString(), "Cliente", EventLevel.Warning).WithSync();
        }
    }

    protected override Task OnRunFinishing()
    {
        // Undoes the subscription made in OnRunStarting. Without it the controller's indicators
        // would keep calling this handler and keep this model alive after the screen has finished.
        ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores.PropertyChanged -= Indicadores_PropertyChanged;
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Void input)
    {
        ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores.PropertyChanged += Indicadores_PropertyChanged;
        return Task.CompletedTask;
    }

    private async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }

    private void Indicadores_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The cast truncates, so 13:05:07.9 gives 47107.
        var tempoAtual = (int)DateTime.Now.TimeOfDay.TotalSeconds;
        
        // Acts at most once per whole second of wall-clock time: only when the second differs from
        // the last accepted change, so the count starting again at midnight does not stop it.
        if(tempoAtual != timeIndicator)
        {
            timeIndicator = tempoAtual;

            // timeIndicator has already advanced even when this check fails. A null
            // RendimentoHectare therefore also blocks any other change in the same second.
            if(ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores.RendimentoHectare != null)
            {
                // Each time is shown as its share of the three times together.
                var indicadores = ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores;
                // Example: 5400 worked, 1200 in transit and 1200 stopped give a total of 7800. The
                // texts become "69.2%", "15.4%" and "15.4%".
                var tempoTotal = indicadores.TempoTrabalhado.Value + indicadores.TempoEmTranslado.Value +
                                 indicadores.TempoParado.Value;
                TrabalhadoPorcentagem = Porcentagem(indicadores.TempoTrabalhado.Value, tempoTotal);
                EmTransladoPorcentagem = Porcentagem(indicadores.TempoEmTranslado.Value, tempoTotal);
                ParadoPorcentagem = Porcentagem(indicadores.TempoParado.Value, tempoTotal);
            }
        }
    }

    /// <summary>
    /// One decimal, invariant culture, with a percent sign: 5400 of 7800 gives "69.2%".
    /// </summary>
    private static string Porcentagem(double tempo, double tempoTotal)
    {
        return (tempo / tempoTotal * 100).ToString("0.0", CultureInfo.InvariantCulture) + "%";
    }
}
