/*
 * Backs the navigation screen of a sprayer working with a guided vehicle. It combines the status
 * of the two controllers and lets the user pick a .shp and a .dbf file, then import them as a
 * border polygon or as guide lines. It also opens the alarm list, tank configuration, calibration
 * test and operation screens. Picked files are kept as name/stream pairs in two fields that the
 * pick and import commands share. An import runs only when both files are present and their names
 * match, and it then disposes and clears both. While the screen is alive, it also listens to the
 * device monitor's collection and sets the legends and visibility of each device that is added or
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;
using Solribex.Mathematics.Model.GeoMapping;
using Solribex.Mathematics.Model.Legends;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia.ModuloPrincipal
{
    public class ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia : PresentationModelBase<Void, Void>
    {
        /// <summary>
        /// One legend instance of each kind is created per screen and handed to every device in the
        /// event handler below, so a change to one of these fields affects every collection that
        /// already holds it.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaApontamentoAlarme = new LegendaFixa(Colors.Red, new Paint(1f, Colors.Red, true));
        private readonly LegendWithPaint legendaTelemetriaApontamentoAlarmeResumida = new LegendaCustomColorStrategy(new Color[]
        {
            Colors.Red,
            Colors.Yellow,
            Colors.Green,
            Colors.Blue
        }, 0, 3, 1f, true);
        private readonly LegendWithPaint legendaTelemetriaPontual = new LegendaFixa(Colors.Red, new Paint(1f, Colors.Red, true));
        private readonly LegendWithPaint legendaTelemetriaIntermitente = new LegendaFixa(Colors.Yellow, new Paint(1f, Colors.Yellow, true));
        /// <summary>
        /// The continuous legend and its summary version are built with the same arguments but are
        /// separate instances, so each can be changed on its own.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaContinuaResumida = new LegendaFixa(new Color(150, 118, 253, 158), new Paint(0f, new Color(0, 118, 253, 158), true));
        private readonly LegendWithPaint legendaTelemetriaContinua = new LegendaFixa(new Color(150, 118, 253, 158), new Paint(0f, new Color(0, 118, 253, 158), true));

        private readonly NavigationController navigationController;
        private readonly MessageDialog messageDialog;
        private readonly OpenFileDialog openFileDialog;

        /// <summary>
        /// Each factory creates a new presenter every time its command runs, so every navigation
        /// pushes a fresh screen instead of reusing one.
        /// </summary>
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia, Void, Void>> fabricaApresentacaoConfiguracaoTanquePonteHVeiculoGuia;
        private readonly Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes,              Void, Void>> fabricaApresentacaoListaDeAlarmes;
        private readonly Factory<PresenterBase<ModeloApresentacaoOperacaoPonteHVeiculoGuia,   Void, Void>> fabricaApresentacaoOperacaoPonteHVeiculoGuia;
        private readonly Factory<PresenterBase<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia, Void, Void>> fabricaApresentacaoTesteDeCalibracao;

        /// <summary>
        /// Holds the picked shapefile as its file name and its open stream. This class owns the
        /// stream: it disposes it when another file is picked and after any import attempt. It is
        /// null when nothing is picked.
        /// </summary>
        private Tuple<string, Stream> shpFile;
        /// <summary>
        /// Same ownership and lifetime rules as shpFile, but for the attribute (.dbf) file that
        /// goes with it.
        /// </summary>
        private Tuple<string, Stream> dbfFile;

        #region Campos

        private bool statusPulvGuia;
        /// <summary>
        /// Display name of the picked .shp file. It starts empty and goes back to empty after each
        /// import attempt.
        /// </summary>
        private string nomeShpFile = string.Empty;
        /// <summary>
        /// Backing field for the flag that turns true only when the picked .shp/.dbf pair passes
        /// the name check.
        /// </summary>
        private bool carregarShapeImportadoBoolean;
        private string nomeDbfFile = string.Empty;

        private ICommand comandoCarregarShp;
        private ICommand comandoCarregarDbf;
        private ICommand comandoCarregarBordaduraImportada;
        private ICommand comandoCarregarLinhasImportadas;

        private ICommand comandoAlterarStatus;
        private ICommand comandoAlterarCorteSecao;
        private ICommand comandoAlteraStatusSecao;

        private ICommand comandoSimularTrabalho;
        private InformacaoShapePoligono informacaoShapePoligono;

        #endregion


        #region Construtores

        public ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia(Bus bus,
                                                                   MessageDialog messageDialog,
                                                                   NavigationController navigationController,
                                                                   OpenFileDialog openFileDialog,
                                                                   System.Threading.SynchronizationContext synchronizationContext,
                                                                   ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
                                                                   ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia,
                                                                   MonitorDispositivos monitorDispositivos,
                                                                   Factory<PresenterBase<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia,              Void, Void>> fabricaApresentacaoConfiguracaoTanquePonteHVeiculoGuia,
                                                                   Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes,                              Void, Void>> fabricaApresentacaoListaDeAlarmes,
                                                                   Factory<PresenterBase<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia, Void, Void>> fabricaApresentacaoTesteDeCalibracao,
                                                                   Factory<PresenterBase<ModeloApresentacaoOperacaoPonteHVeiculoGuia,   Void, Void>> fabricaApresentacaoOperacaoPonteHVeiculoGuia)
        {
            Bus = bus;
            this.messageDialog = messageDialog;
            this.navigationController = navigationController;
            this.openFileDialog = openFileDialog;
            SynchronizationContext = synchronizationContext;
            ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

            // Each command wraps a method of this class in a SynchronizedCommand. The shapefile
            // commands share the shpFile and dbfFile fields, so the order in which they run
            // decides what gets imported.
            ComandoCarregarShp = new SynchronizedCommand(FuncaoCarregarShp);
            ComandoCarregarDbf = new SynchronizedCommand(FuncaoCarregarDbf);
            ComandoCarregarBordaduraImportada = new SynchronizedCommand(FuncaoCarregarBordaduraImportada);
            ComandoCarregarLinhasImportadas = new SynchronizedCommand(FuncaoCarregarLinhasImportadas);

            ComandoListaAlarmes = new SynchronizedCommand(FuncaoListaAlarmes);
            ComandoConfiguracaoTanque = new SynchronizedCommand(FuncaoConfiguracaoTanque);
            ComandoTesteCalibrar = new SynchronizedCommand(FuncaoTesteCalibracao);
            this.ComandoSimularTrabalho = new SynchronizedCommand(this.FuncaoSimularTrabalho);

            MonitorDispositivos = monitorDispositivos;
            // Removing the handler before adding it means this instance has at most one
            // subscription, even if this code runs again. OnRunFinishing removes the handler when
            // the screen closes.
            MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.CollectionChanged -= OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada;
            MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.CollectionChanged += OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada;

            this.fabricaApresentacaoConfiguracaoTanquePonteHVeiculoGuia = fabricaApresentacaoConfiguracaoTanquePonteHVeiculoGuia;
            this.fabricaApresentacaoListaDeAlarmes = fabricaApresentacaoListaDeAlarmes;
            this.fabricaApresentacaoTesteDeCalibracao = fabricaApresentacaoTesteDeCalibracao;
            this.fabricaApresentacaoOperacaoPonteHVeiculoGuia = fabricaApresentacaoOperacaoPonteHVeiculoGuia;
        }

        #endregion


        #region Propriedades

        public Bus Bus {
            get;
        }

        public System.Threading.SynchronizationContext SynchronizationContext {
            get;
        }

        public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH {
            get;
        }

        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia {
            get;
        }

        public MonitorDispositivos MonitorDispositivos {
            get;
        }

        /// <summary>
        /// The settable properties here all follow one pattern: an equal value is ignored, and a
        /// new value is stored and then raises PropertyChanged with the property's name.
        /// </summary>
        public bool StatusPulvGuia
        {
            get
            {
                return statusPulvGuia;
            }
            private set
            {
                if (statusPulvGuia == value)
                {
                    return;
                }
                statusPulvGuia = value;
                OnPropertyChanged(nameof(StatusPulvGuia));
            }
        }

        /// <summary>
        /// Set to the dictionary key returned by the file dialog. The comparison is ordinal, so a
        /// name that differs only in case still counts as a change.
        /// </summary>
        public string NomeShpFile
        {
            get
            {
                return nomeShpFile;
            }
            set
            {
                if (string.Equals(nomeShpFile, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeShpFile = value;
                OnPropertyChanged(nameof(NomeShpFile));
            }
        }

        public string NomeDbfFile
        {
            get
            {
                return nomeDbfFile;
            }
            set
            {
                if (string.Equals(nomeDbfFile, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeDbfFile = value;
                OnPropertyChanged(nameof(NomeDbfFile));
            }
        }

        /// <summary>
        /// Turned off at the start of every pick and after a successful import. Only
        /// CheckIfFileCanBeLoaded turns it on, once the two names match.
        /// </summary>
        public bool CarregarShapeImportadoBoolean
        {
            get
            {
                return carregarShapeImportadoBoolean;
            }
            set
            {
                if (carregarShapeImportadoBoolean == value)
                {
                    return;
                }
                carregarShapeImportadoBoolean = value;
                OnPropertyChanged(nameof(CarregarShapeImportadoBoolean));
            }
        }

        public ICommand ComandoCarregarShp
        {
            get
            {
                return comandoCarregarShp;
            }
            set
            {
                if (Equals(comandoCarregarShp, value))
                {
                    return;
                }
                comandoCarregarShp = value;
                OnPropertyChanged(nameof(ComandoCarregarShp));
            }
        }

        public ICommand ComandoCarregarDbf
        {
            get
            {
                return comandoCarregarDbf;
            }
            set
            {
                if (Equals(comandoCarregarDbf, value))
                {
                    return;
                }
                comandoCarregarDbf = value;
                OnPropertyChanged(nameof(ComandoCarregarDbf));
            }
        }

        public ICommand ComandoCarregarBordaduraImportada
        {
            get
            {
                return comandoCarregarBordaduraImportada;
            }
            set
            {
                if (Equals(comandoCarregarBordaduraImportada, value))
                {
                    return;
                }
                comandoCarregarBordaduraImportada = value;
                OnPropertyChanged(nameof(ComandoCarregarBordaduraImportada));
            }
        }

        public ICommand ComandoCarregarLinhasImportadas
        {
            get
            {
                return comandoCarregarLinhasImportadas;
            }
            set
            {
                if (Equals(comandoCarregarLinhasImportadas, value))
                {
                    return;
                }
                comandoCarregarLinhasImportadas = value;
                OnPropertyChanged(nameof(ComandoCarregarLinhasImportadas));
            }
        }

        public ICommand ComandoListaAlarmes {
            get;
        }

        public ICommand ComandoConfiguracaoTanque {
            get;
        }
        
        public ICommand ComandoTesteCalibrar {
            get;
        }


        public ICommand ComandoAlterarStatus
        {
            get
            {
                return comandoAlterarStatus;
            }
            set
            {
                if (Equals(comandoAlterarStatus, value))
                {
                    return;
                }
                comandoAlterarStatus = value;
                OnPropertyChanged(nameof(ComandoAlterarStatus));
            }
        }

        public ICommand ComandoAlterarCorteSecao
        {
            get
            {
                return comandoAlterarCorteSecao;
            }
            set
            {
                if (Equals(comandoAlterarCorteSecao, value))
                {
                    return;
                }
                comandoAlterarCorteSecao = value;
                OnPropertyChanged(nameof(ComandoAlterarCorteSecao));
            }
        }

        public ICommand ComandoAlteraStatusSecao
        {
            get
            {
                return comandoAlteraStatusSecao;
            }
            set
            {
                if (Equals(comandoAlteraStatusSecao, value))
                {
                    return;
                }
                comandoAlteraStatusSecao = value;
                OnPropertyChanged(nameof(ComandoAlteraStatusSecao));
            }
        }

        public ICommand ComandoSimularTrabalho  
        {
            get
            {
                return comandoSimularTrabalho;
            }
            set
            {
                if (Equals(comandoSimularTrabalho, value))
                {
                    return;
                }
                comandoSimularTrabalho = value;
                OnPropertyChanged(nameof(ComandoSimularTrabalho));
            }
        }

        /// <summary>
        /// Computed each time it is read. It is true only when both the guided vehicle controller
        /// and the sprayer controller report Status as true. A missing controller or status
        /// anywhere in the chain gives false. This class raises no change notification for it.
        /// </summary>
        public bool StatusControladores
        {
            get
            {
                var controlador = ModeloAplicacaoControladorVeiculoGuia.Controlador;
                if (controlador?.StatusControlador?.Status == true)
                {
                    return ModeloAplicacaoControladorPulverizacaoPonteH.Controlador?.StatusControlador?.Status == true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same rule as StatusControladores but applied to CorteSecao: section cut counts as on
        /// only when both controllers report it as true.
        /// </summary>
        public bool StatusCorteSecao
        {
            get
            {
                var controlador = ModeloAplicacaoControladorVeiculoGuia.Controlador;
                if (controlador?.StatusControlador?.CorteSecao == true)
                {
                    return ModeloAplicacaoControladorPulverizacaoPonteH.Controlador?.StatusControlador?.CorteSecao == true;
                }
                return false;
            }
        }

        /// <summary>
        /// Computed fresh on every read through CheckTerminarCurva. This class raises no change
        /// notification for it, so a bound view only sees a new value when it reads the property
        /// again.
        /// </summary>
        public bool CheckIfTerminarCurva
        {
            get
            {
                return CheckTerminarCurva();
            }
        }

        /// <summary>
        /// The setter is private and nothing in this class assigns it, so it keeps its default
        /// value unless a subclass or reflection sets it.
        /// </summary>
        public InformacaoShapePoligono InformacaoShapePoligono
        {
            get
            {
                return informacaoShapePoligono;
            }
            private set
            {
                if (Equals(informacaoShapePoligono, value))
                {
                    return;
                }
                informacaoShapePoligono = value;
                OnPropertyChanged(nameof(InformacaoShapePoligono));
            }
        }

        #endregion


        #region Métodos

        /// <summary>
        /// Detaching here stops the monitor's collection from calling into this presenter after its
        /// run ends, and stops that collection from keeping the presenter referenced through the
        /// delegate.
        /// </summary>
        protected override Task OnRunFinishing()
        {
            MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.CollectionChanged -= OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada;
            return Task.CompletedTask;
        }

        /// <summary>
        /// There is nothing to prepare at start. The subscription was already made in the
        /// constructor.
        /// </summary>
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }

        private bool CheckTerminarCurva()
        {
            // With no guided vehicle controller, or none that has reported its status yet, there is
            // no position to measure from, so the curve cannot be finished.
            if (this.ModeloAplicacaoControladorVeiculoGuia.Controlador?.StatusControlador == null)
            {
                return false;
            }
            // Builds a UtmZoneRelative from the vehicle's current position, converts PontoA into
            // it, and measures the distance of the result from Point2D.Zero in metres. Only a
            // distance greater than 10.0 returns true, so a PontoA exactly 10 m out still gives
            // false.
            UtmZoneRelative utmZone = new UtmZoneRelative(ModeloAplicacaoControladorVeiculoGuia.Controlador.StatusControlador.Posicao);
            return utmZone.ConvertGeoToUtm(ModeloAplicacaoControladorVeiculoGuia.PontoA).ToMetrePoint().Distance(Point2D.Zero) > 10.0;
        }

        private void OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove and Reset carry no new items and stop here. Move does carry new items, so it
            // passes this check but then falls to the default branch and does nothing.
            if(e.NewItems == null)
            {
                return;
            }
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                {
                    // Each new item is cast to DispositivoTrabalhandoPorAplicacao. The handler
                    // therefore assumes the monitor's collection holds only that type.
                    foreach (DispositivoTrabalhandoPorAplicacao item in e.NewItems)
                    {
                        // Vehicle devices are hidden entirely and skipped, so none of their
                        // collections get a legend.
                        if (item.Identidade.IdentidadeTipoAplicacao == IdentidadeTipoAplicacao.Veiculo)
                        {
                            item.Visivel = false;
                            continue;
                        }

                        // Alarm-pointing collections get their legend now but start hidden, so
                        // they appear only when something else makes them visible.
                        item.ColecaoApontamentoAlarme.Legenda = legendaTelemetriaApontamentoAlarme;
                        item.ColecaoApontamentoAlarme.Visivel = false;

                        item.ColecaoApontamentoAlarmeResumido.Legenda = legendaTelemetriaApontamentoAlarmeResumida;
                        item.ColecaoApontamentoAlarmeResumido.Visivel = false;

                        // The point and intermittent collections and their summary versions share
                        // the same legend instance, so both always draw alike.
                        item.ColecaoTelemetriaPontual.Legenda = legendaTelemetriaPontual;
                        item.ColecaoTelemetriaPontualResumida.Legenda = legendaTelemetriaPontual;
                        item.ColecaoTelemetriaIntermitente.Legenda = legendaTelemetriaIntermitente;
                        item.ColecaoTelemetriaIntermitenteResumida.Legenda = legendaTelemetriaIntermitente;
                        item.ColecaoTelemetriaContinua.Legenda = legendaTelemetriaContinua;
                        // The continuous summary gets its own legend and starts hidden. The full
                        // continuous collection keeps whatever visibility it already had.
                        item.ColecaoTelemetriaContinuaResumida.Legenda = legendaTelemetriaContinuaResumida;
                        item.ColecaoTelemetriaContinuaResumida.Visivel = false;
                    }

                    break;
                }
                default:
                {
                    return;
                }
            }
        }

        /// <summary>
        /// async void: exceptions from the dialog are not returned to the command. Picking clears
        /// the import flag first, so the import commands stay disabled until a matching pair is
        /// checked again.
        /// </summary>
        private async void FuncaoCarregarShp() {
            CarregarShapeImportadoBoolean = false;
            string shpSelected = "shp";
            // On Android the filter is widened to "*", so any file can be chosen there. The name
            // check later rejects anything that is not named as .shp.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Create("Android"))) {
                shpSelected = "*";
            }
            Dictionary<string, Stream> streams = await openFileDialog.OpenAsync(false, new string[1] {
                shpSelected
            }).WithSync();
            // Only the first returned entry is used. The stream held before is disposed before it
            // is replaced, so at most one .shp stream is open at a time.
            foreach (KeyValuePair<string, Stream> item in streams) {
                shpFile?.Item2.Dispose();
                shpFile = new Tuple<string, Stream>(
                    item.Key,
                    item.Value
                );
                break;
            }

            // If the dialog returns no entries, the earlier selection and its name are kept, but
            // the import flag stays cleared.
            if (shpFile != null) {
                NomeShpFile = shpFile.Item1;
            }
            // The pair is checked only once both files exist. Picking the .shp first and the .dbf
            // second, or the other way round, ends up in the same check.
            if (shpFile != null && dbfFile != null) {
                this.CheckIfFileCanBeLoaded();
            }
        }

        /// <summary>
        /// Mirrors FuncaoCarregarShp for the .dbf file, with its own stream, its own name and the
        /// same Android filter widening.
        /// </summary>
        private async void FuncaoCarregarDbf() {
            CarregarShapeImportadoBoolean = false;
            string dbfSelected = "dbf";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Create("Android"))) {
                dbfSelected = "*";
            }
            Dictionary<string, Stream> streams = await openFileDialog.OpenAsync(false, new string[1] {
                dbfSelected
            }).WithSync();
            foreach (KeyValuePair<string, Stream> item in streams) {
                dbfFile?.Item2.Dispose();
                dbfFile = new Tuple<string, Stream>(
                    item.Key,
                    item.Value
                );
                break;
            }

            if (dbfFile != null) {
                NomeDbfFile = dbfFile.Item1;
            }
            if (shpFile != null && dbfFile != null) {
                this.CheckIfFileCanBeLoaded();
            }
        }

        /// <summary>
        /// Splits each name on '.' and compares segments 0 and 1. For example, "talhao.shp" gives
        /// ["talhao","shp"] and "talhao.dbf" gives ["talhao","dbf"], which match and set the flag.
        /// "talhao.v2.shp" gives "v2" as segment 1 and is not accepted. The comparison is
        /// case-sensitive, so ".SHP" does not pass either. A name with no dot returns early and
        /// leaves the flag false.
        /// </summary>
        private void CheckIfFileCanBeLoaded() {
            if(this.shpFile == null || this.dbfFile == null) {
                return;
            }

            string[] fullShpFileName = this.shpFile.Item1.Split(new char[1] { '.'});
            string[] fullDbfFileName = this.dbfFile.Item1.Split(new char[1] { '.' });
            if (fullShpFileName.Length < 2 || fullDbfFileName.Length < 2) {
                return;
            }
            if(fullShpFileName[0] == fullDbfFileName[0] && fullShpFileName[1] == "shp" && fullDbfFileName[1] == "dbf") {
                CarregarShapeImportadoBoolean = true;
                return;
            }

        }

        /// <summary>
        /// Runs the same name check again, because the command can be invoked without the flag
        /// having been set. If the check fails, it returns without touching the files or the
        /// display names.
        /// </summary>
        private void FuncaoCarregarBordaduraImportada() {
            if(this.shpFile == null || this.dbfFile == null) {
                return;
            }
            string[] fullShpFileName = this.shpFile.Item1.Split(new char[1] { '.' });
            string[] fullDbfFileName = this.dbfFile.Item1.Split(new char[1] { '.' });
            if (fullShpFileName.Length < 2 || fullDbfFileName.Length < 2) {
                return;
            }
            if (fullShpFileName[0] != fullDbfFileName[0] || fullShpFileName[1] != "shp" || fullDbfFileName[1] != "dbf") {
                return;
            }

            // The parser reads from both open streams. Only shapes of type PolygonShape are kept,
            // and any other kind of shape in the file is dropped.
            List<PolygonShape> polygons = Solribex.Mathematics.Infraestrutura.Shapefile.ShapefileParser.ReadShapeFile(shpFile.Item2, dbfFile.Item2).Shapes.OfType<PolygonShape>().ToList();
            // Exactly one polygon shape is required. A file with none, or with several, shows the
            // error dialog instead.
            if(polygons.Count == 1) {
                // Every ring of the polygon shape becomes a GeoPolygon2D. For each point, Y is
                // passed as the first ArcDegree argument of Position2D and X as the second. For
                // example, the point (X=-47.1, Y=-22.3) becomes Position2D(-22.3, -47.1).
                Solribex.Mathematics.Model.Geographic.GeoPolygon2D[] feature = polygons.SelectMany((PolygonShape p) => p.Polygons.Select((Polygon2D x) => new Solribex.Mathematics.Model.Geographic.GeoPolygon2D(x.PolyLine2D.Points.Select((Point2D point) => new Solribex.Mathematics.Model.Geographic.Position2D(new Solribex.Mathematics.Model.Dimensions.PlaneAngle.ArcDegree(point.Y), new Solribex.Mathematics.Model.Dimensions.PlaneAngle.ArcDegree(point.X))).ToArray())).ToArray()).ToArray();
                // Only the first converted polygon is sent to the vehicle controller's border
                // import. Any later rings of the same shape are not sent.
                ModeloAplicacaoControladorVeiculoGuia.ComandoImportarBordadura.Execute(feature[0]);
                CarregarShapeImportadoBoolean = false;
            } else {
                // The dialog task is not awaited, so the cleanup below runs right away, while the
                // message may still be showing.
                this.messageDialog.ShowAsync("O Arquivo selecionado não é um poligono", "Erro", EventLevel.Error);
            }


            // Once parsing has run, the files are closed and the selection is cleared whether the
            // import succeeded or not, so the user has to pick both files again.
            shpFile.Item2.Dispose();
            // Disposing both streams and nulling both fields here means a second import needs two
            // new picks. The name properties are reset so the view shows nothing selected.
            dbfFile.Item2.Dispose();
            shpFile = null;
            dbfFile = null;
            NomeShpFile = string.Empty;
            NomeDbfFile = string.Empty;
        }

        /// <summary>
        /// Same name check, parsing and cleanup as the border import, but it keeps PolyLineShape
        /// entries instead of polygons.
        /// </summary>
        private void FuncaoCarregarLinhasImportadas() {
            if (this.shpFile == null || this.dbfFile == null) {
                return;
            }

            string[] fullShpFileName = this.shpFile.Item1.Split(new char[1] { '.' });
            string[] fullDbfFileName = this.dbfFile.Item1.Split(new char[1] { '.' });
            if (fullShpFileName.Length < 2 || fullDbfFileName.Length < 2) {
                return;
            }
            if (fullShpFileName[0] != fullDbfFileName[0] || fullShpFileName[1] != "shp" || fullDbfFileName[1] != "dbf") {
                return;
            }

            List<PolyLineShape> polyLines = Solribex.Mathematics.Infraestrutura.Shapefile.ShapefileParser.ReadShapeFile(shpFile.Item2, dbfFile.Item2).Shapes.OfType<PolyLineShape>().ToList();
            // Any number of polyline shapes above zero is accepted. Zero shows the error dialog,
            // and the cleanup below still runs.
            if (polyLines.Count > 0) {
                // Every polyline of every shape is flattened into one array. Each point follows
                // the same Y-first, X-second mapping into Position2D that the border import uses.
                Solribex.Mathematics.Model.Geographic.GeoPolyLine2D[] feature = polyLines.SelectMany((PolyLineShape x) => x.PolyLines.Select((PolyLine2D y) => new Solribex.Mathematics.Model.Geographic.GeoPolyLine2D(y.Points.Select((Point2D point) => new Solribex.Mathematics.Model.Geographic.Position2D(new Solribex.Mathematics.Model.Dimensions.PlaneAngle.ArcDegree(point.Y), new Solribex.Mathematics.Model.Dimensions.PlaneAngle.ArcDegree(point.X))).ToArray()))).ToArray();
                // The whole array is passed in a single command call, so all lines are imported
                // together.
                ModeloAplicacaoControladorVeiculoGuia.ComandoImportarLinhas.Execute(feature);
                CarregarShapeImportadoBoolean = false;
            } else {
                this.messageDialog.ShowAsync("O Arquivo selecionado não são linhas", "Erro", EventLevel.Error);
            }


            // The files are closed and the selection cleared whether or not lines were found, just
            // as in the border import.
            shpFile.Item2.Dispose();
            dbfFile.Item2.Dispose();
            shpFile = null;
            dbfFile = null;
            NomeShpFile = string.Empty;
            NomeDbfFile = string.Empty;
        }

        /// <summary>
        /// Pushes a newly created alarm list presenter and awaits the push through WithSync. The
        /// same pattern is repeated below for the tank, calibration and operation screens.
        /// </summary>
        private async Task FuncaoListaAlarmes() {
            await navigationController.PushAsync(fabricaApresentacaoListaDeAlarmes.Create()).WithSync();
        }

        private async Task FuncaoConfiguracaoTanque() {
            await navigationController.PushAsync(this.fabricaApresentacaoConfiguracaoTanquePonteHVeiculoGuia.Create()).WithSync();
        }

        private async Task FuncaoTesteCalibracao() {
            await navigationController.PushAsync(this.fabricaApresentacaoTesteDeCalibracao.Create()).WithSync();
        }

        private async Task FuncaoSimularTrabalho() {
            await navigationController.PushAsync(this.fabricaApresentacaoOperacaoPonteHVeiculoGuia.Create()).WithSync();
        }
        #endregion
    }
}
