/*
 * Loads the three fixed-rate doses for the spraying controller of the current device session,
 * exposes them as bindable properties, and writes them back on save. The setup path runs when the
 * model starts: it picks the spraying controller type from the input, gets the device session,
 * then reads the controlling device record. If that record cannot be read, it first gets or
 * creates the applying device and then gets or creates the controlling device. The loaded record
 * is cached in a field, and saving edits that same object. If nothing was loaded, saving only
 * navigates back.
 */
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposControlador;
using Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using IdentidadeDispositivo=Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.Dispositivos.Dados.IdentidadeDispositivo;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

/// <summary>
/// Receives the controller types as an array and produces no result.
/// </summary>
public class ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia : PresentationModelBase<IdentidadeTipoControlador[], Void>
{
    private readonly Bus bus;
    private readonly NavigationController navigationController;
    private readonly MessageDialog messageDialog;
    /// <summary>
    /// Null until a load in OnRunStarting succeeds, because each TryGetValue writes straight into
    /// this field. FuncaoSalvar relies on it to tell whether there is anything to save.
    /// </summary>
    private DispositivoControlando<ParametroTipoAplicacaoPulverizacao>? dispositivoControlando;
    private ICommand _comandoVoltar;
    private ICommand _comandoSalvar;
    private ICommand _showPopupSalvar;
    private float _dose1;
    private float _dose2;
    private float _dose3;

    public ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia(
        Bus bus,
        NavigationController navigationController,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext)
    {
        this.bus = bus;
        this.navigationController = navigationController;
        this.messageDialog = messageDialog;
        // Kept so FuncaoSalvar can run the popup command through this context after its await.
        SynchronizationContext = synchronizationContext;
        // The save command stores the doses; the popup command only tells the user they were saved.
        ComandoVoltar = new SynchronizedCommand(Voltar);
        ComandoSalvar = new SynchronizedCommand(FuncaoSalvar);
        ShowPopupSalvar = new SynchronizedCommand(FuncaoShowPopupSalvar);
    }

    public ICommand ComandoVoltar
    {
        get => _comandoVoltar;
        set
        {
            // Returning early keeps PropertyChanged from firing when the same command is assigned
            // again.
            if (Equals(_comandoVoltar, value))
                return;
            _comandoVoltar = value;
            OnPropertyChanged(nameof (ComandoVoltar));
        }
    }

    public ICommand ComandoSalvar
    {
        get => _comandoSalvar;
        set
        {
            if (Equals(_comandoSalvar, value))
                return;
            _comandoSalvar = value;
            OnPropertyChanged(nameof (ComandoSalvar));
        }
    }

    public ICommand ShowPopupSalvar
    {
        get => _showPopupSalvar;
        set
        {
            if (Equals(_showPopupSalvar, value))
                return;
            _showPopupSalvar = value;
            OnPropertyChanged(nameof (ShowPopupSalvar));
        }
    }

    public SynchronizationContext SynchronizationContext { get; }

    public float Dose1
    {
        get => _dose1;
        set
        {
            // The comparison is exact float equality, so only an identical value skips the
            // notification. NaN never equals itself, so assigning NaN always raises
            // PropertyChanged.
            if (_dose1 == value)
                return;
            _dose1 = value;
            OnPropertyChanged(nameof (Dose1));
        }
    }

    public float Dose2
    {
        get => _dose2;
        set
        {
            if (_dose2 == value)
                return;
            _dose2 = value;
            OnPropertyChanged(nameof (Dose2));
        }
    }

    public float Dose3
    {
        get => _dose3;
        set
        {
            if (_dose3 == value)
                return;
            _dose3 = value;
            OnPropertyChanged(nameof (Dose3));
        }
    }

    protected override Task OnRunFinishing() => Task.CompletedTask;

    protected override async Task OnRunStarting(IdentidadeTipoControlador[] input)
    {
        // Only the first entry with the Pulverizacao application type is used, and any later ones
        // are ignored. If there is no such entry, the result is null and the else branch reports
        // it.
        var tipoControladorPulverizacao = input.FirstOrDefault(x =>
            x.IdentidadeTipoAplicacao == Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados
                .IdentidadeTipoAplicacao.Pulverizacao);
        if (tipoControladorPulverizacao != null)
        {
            var sessaoDoDispositivoResult = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();

            // On failure the warnings are shown and setup stops. The cached device stays null, so
            // a later save only navigates back.
            if (!sessaoDoDispositivoResult.TryGetValue(out var sessaoDoDispositivo, out var avisosSessaoDoDispositivo))
            {
                await messageDialog.ShowAsync("Sessao do Dispositivo fechada",
                        avisosSessaoDoDispositivo.ToString())
                    .WithSync();
                return;
            }

            var identidadeDispositivoControlando = new
                Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados.IdentidadeDispositivoControlando(
                    sessaoDoDispositivo.Identidade.IdentidadeDispositivo, tipoControladorPulverizacao);
            // This is the plain read, used when a controlling record already exists. The same
            // device identity from the session fills both identity arguments.
            var consultaDispositivoControlando = await RepositorioDispositivoControlandoPulverizacao
                .Obter(
                    bus,
                    identidadeDispositivoControlando.IdentidadeDispositivo,
                    identidadeDispositivoControlando.IdentidadeDispositivo,
                    (IdentidadeTipoControladorPulverizacao) tipoControladorPulverizacao.Valor)
                .WithSync();

            if (consultaDispositivoControlando.TryGetValue(out dispositivoControlando,
                    out var avisosDispositivoControlando))
            {
                // GetValueOrDefault turns a missing dose into 0. For example, a stored Dose2 of
                // null shows as 0 and is written back as 0 on save.
                Dose1 = dispositivoControlando.Parametros.Dose1.GetValueOrDefault();
                Dose2 = dispositivoControlando.Parametros.Dose2.GetValueOrDefault();
                Dose3 = dispositivoControlando.Parametros.Dose3.GetValueOrDefault();
                return;
            }
            
            // This is reached only when the plain read fails. The applying device is got or
            // created first, and only after it succeeds is the controlling device got or created.
            var consultaDispositivoAplicando = await RepositorioDispositivoAplicandoPulverizacao.ObterOuInicializar(
                bus, identidadeDispositivoControlando.IdentidadeDispositivo,
                identidadeDispositivoControlando.IdentidadeDispositivo).WithSync();

            // If this step fails, no message is shown and the doses keep whatever values they
            // already had.
            if (consultaDispositivoAplicando.TryGetValue(out var dispositivoAplicando,
                    out var avisosDispositivoAplicando))
            {
                // This call creates the record when needed and passes a length of 3 metres along
                // with the controller type.
                consultaDispositivoControlando = await RepositorioDispositivoControlandoPulverizacao
                    .ObterOuInicializar(
                        bus,
                        identidadeDispositivoControlando.IdentidadeDispositivo,
                        identidadeDispositivoControlando.IdentidadeDispositivo,
                        (IdentidadeTipoControladorPulverizacao) tipoControladorPulverizacao.Valor,
                        new Metre(3))
                    .WithSync();
                
                // This TryGetValue writes into the cached field again, so a successful creation
                // lets later saves update this record.
                if (consultaDispositivoControlando.TryGetValue(out dispositivoControlando,
                        out avisosDispositivoControlando))
                {
                    Dose1 = dispositivoControlando.Parametros.Dose1.GetValueOrDefault();
                    Dose2 = dispositivoControlando.Parametros.Dose2.GetValueOrDefault();
                    Dose3 = dispositivoControlando.Parametros.Dose3.GetValueOrDefault();
                }
            }
        }
        else
            await messageDialog.ShowAsync("Não recebeu controlador Pulverizacao").WithSync();
    }

    private async Task FuncaoSalvar()
    {
        // With no loaded device there is nothing to update, so saving behaves like going back.
        if (dispositivoControlando == null) 
        {
            await navigationController.PopAsync(this).WithSync();
            return;
        }
        
        // The cached object is changed in place before it is sent, so it keeps the edited doses
        // even if the update reports failure.
        dispositivoControlando.Parametros.Dose1 = Dose1;
        dispositivoControlando.Parametros.Dose2 = Dose2;
        dispositivoControlando.Parametros.Dose3 = Dose3;
        
        var consulta = await RepositorioDispositivoControlandoPulverizacao
            .Alterar(bus,
                dispositivoControlando.Identidade.IdentidadeDispositivo,
                dispositivoControlando).WithSync();
        
        // Send blocks until the callback has run on the stored context. A result of 0 is the only
        // value that triggers the popup, and any other value gives no feedback and does not
        // navigate.
        SynchronizationContext.Send(_ =>
        {
            if (consulta == 0)
            {
                ShowPopupSalvar.Execute(null);
            }
        }, null);
    }

    /// <summary>
    /// Tells the user that the doses were saved; it stores nothing itself.
    /// </summary>
    private async Task FuncaoShowPopupSalvar() => await messageDialog.ShowAsync("Doses salvas").WithSync();

    /// <summary>
    /// Leaves the screen without saving, so edited doses are lost unless they were saved first.
    /// </summary>
    private async Task Voltar() => await navigationController.PopAsync(this).WithSync();
}
