/*
 * Supplies the user-interface texts in English, German and French, and persists the chosen
 * language. A lookup picks the current language's entry from a fixed table, falling back to
 * English and then to the key itself, so an untranslated or unknown key still shows readable text.
 * F layers invariant-culture string formatting on top of T, and HealthLog builds all its messages
 * and metric labels through these two calls. The choice is stored as a JSON string in the same
 * KelvinPRO application-data folder that HealthLog uses. The static constructor reads it on first
 * use, and Save writes it after a caller has changed Current.
 */
using System.Globalization;
using System.Text.Json;

namespace KelvinPro;

/// <summary>
/// Each member's numeric value (0, 1, 2) is the index T reads from every text array, so the member
/// order must match the English, German, French column order. Adding a language needs both a member
/// here and a fourth element in every array, or T indexes past the end. Save and Load persist the
/// member name, so renaming a member makes a stored choice unreadable and the app falls back to
/// English.
/// </summary>
internal enum Lang { En, De, Fr }

// UI texts. Each entry: key → { English, German, French }; a null English means the key itself is the English text.
internal static class Loc
{
    /// <summary>
    /// Starts as En, the enum default, until the static constructor's Load replaces it with the
    /// saved choice. A new value applies to the next T or F call; nothing in this class re-renders
    /// texts already on screen, and nothing is stored until Save runs.
    /// </summary>
    public static Lang Current { get; set; }

    /// <summary>
    /// Runs once before the first use of any member, so the saved language is in place before any
    /// text is looked up. Texts is already filled at that point, because static field initializers
    /// run ahead of the static constructor body. If Load finds nothing usable, Current stays En.
    /// </summary>
    static Loc() => Load();

    /// <summary>
    /// Traced: T("Fans") with De returns "Lüfter". With En the first slot is null, so the ?? chain
    /// falls through to the key "Fans". T("ll.allclear") with En returns the stored English
    /// sentence. A key not in the table, or one differing only in case such as "fans", is returned
    /// unchanged, because the dictionary compares keys exactly.
    /// </summary>
    public static string T(string key) => Texts.TryGetValue(key, out var t) ? t[(int)Current] ?? t[0] ?? key : key;

    /// <summary>
    /// Every looked-up text is used as a format string, so any literal brace in a text must be
    /// doubled. A placeholder numbered beyond the supplied arguments throws FormatException, while
    /// surplus arguments are ignored. The invariant culture keeps a decimal point in all three
    /// languages, so "{3:0}" with 97.6 gives "98", and "{2:00}" with 5 gives "05".
    /// </summary>
    public static string F(string key, params object[] args) => string.Format(CultureInfo.InvariantCulture, T(key), args);

    /// <summary>
    /// Each language is named in itself, so the selector stays readable whichever language is
    /// active. Any value other than De or Fr shows English.
    /// </summary>
    public static string Name(Lang l) => l switch { Lang.De => "Deutsch", Lang.Fr => "Français", _ => "English" };

    // The language choice lives in the app's settings folder (read on every call, so tests can point it elsewhere).
    private static string FilePath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "KelvinPRO", "language.json");

    /// <summary>
    /// Writes the member name of Current, not its number, so a choice of De is stored as the JSON
    /// string "De".
    /// </summary>
    public static void Save()
    {
        // Any failure, such as an unwritable folder, is swallowed. Current keeps its value in
        // memory, but the next start falls back to whatever the file held before, or to English.
        try
        {
            // The folder is created first because File.WriteAllText does not create missing
            // directories.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            // Serializing a plain string produces a quoted JSON string, the same shape Load reads
            // back with Deserialize<string>.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current.ToString()));
        }
        catch { }
    }

    private static void Load()
    {
        // The parse here is case-sensitive: "De" restores German, but "de" leaves Current
        // unchanged. A missing file, invalid JSON or a JSON null also leave Current as it was,
        // because every failure ends in the empty catch or a false result from TryParse.
        try { if (Enum.TryParse(JsonSerializer.Deserialize<string>(File.ReadAllText(FilePath)), out Lang l)) Current = l; }
        catch { }
    }

    /// <summary>
    /// Keys are either the English text itself or a dotted id with its own English wording, and
    /// they must match exactly, including padding and symbols. For example, "Download   " is 11
    /// characters and its translations are padded to the same width so columns line up. Texts with
    /// placeholders must go through F with arguments in the expected slots: "ll.w.temp" takes name,
    /// baseline, recent and difference as {0}–{3}, the order HealthLog.Analyze passes them, and
    /// each language may place them in any order. Every Metric name in HealthLog.Raw has an entry
    /// here, some shared with the bottleneck texts.
    /// </summary>
    private static readonly Dictionary<string, string?[]> Texts = new()
    {
        // tabs, toolbar, tray
        ["System Statistics"] = new[] { null, "Systemstatistik", "Statistiques système" },
        ["Fans"] = new[] { null, "Lüfter", "Ventilateurs" },
        ["Storage"] = new[] { null, "Datenträger", "Stockage" },
        ["Network"] = new[] { null, "Netzwerk", "Réseau" },
        ["Speed Test"] = new[] { null, "Speedtest", "Test de débit" },
        ["Bottleneck"] = new[] { null, "Flaschenhals", "Goulot d'étranglement" },
        ["Long Time Logging"] = new[] { null, "Langzeitprotokoll", "Journal longue durée" },
        ["Reset Min/Max"] = new[] { null, "Min/Max zurücksetzen", "Réinitialiser Min/Max" },
        ["● Log to CSV: Off"] = new[] { null, "● CSV-Log: Aus", "● Journal CSV : désactivé" },
        ["● Log to CSV: On"] = new[] { null, "● CSV-Log: An", "● Journal CSV : activé" },
        ["log.to"] = new[] { "Logging to {0}", "Protokoll nach {0}", "Journal vers {0}" },
        ["log.err"] = new[] { "Could not start CSV logging:\n{0}", "CSV-Protokoll konnte nicht gestartet werden:\n{0}", "Impossible de démarrer le journal CSV :\n{0}" },
        ["Detach Tab"] = new[] { null, "Tab lösen", "Détacher l'onglet" },
        ["Pop the current tab out into its own window. Also: right-click or double-click a tab."] = new[] { null, "Öffnet den aktuellen Tab in einem eigenen Fenster. Auch: Rechts- oder Doppelklick auf einen Tab.", "Ouvre l'onglet actuel dans sa propre fenêtre. Aussi : clic droit ou double-clic sur un onglet." },
        ["Show KelvinPRO"] = new[] { null, "KelvinPRO anzeigen", "Afficher KelvinPRO" },
        ["Set all fans to Auto"] = new[] { null, "Alle Lüfter auf Auto", "Tous les ventilateurs en auto" },
        ["Exit"] = new[] { null, "Beenden", "Quitter" },

        // System Statistics
        ["SYSTEM"] = new[] { null, "SYSTEM", "SYSTÈME" },
        ["CPU"] = new[] { null, "CPU", "CPU" },
        ["GPU"] = new[] { null, "GPU", "GPU" },
        ["Memory"] = new[] { null, "Arbeitsspeicher", "Mémoire" },
        ["Motherboard"] = new[] { null, "Mainboard", "Carte mère" },
        ["Operating system"] = new[] { null, "Betriebssystem", "Système d'expl." },
        ["UPTIME & BOOT  (from Windows)"] = new[] { null, "LAUFZEIT & START  (laut Windows)", "FONCTIONNEMENT & DÉMARRAGE  (selon Windows)" },
        ["Current uptime"] = new[] { null, "Aktuelle Laufzeit", "Allumé depuis" },
        ["Last boot"] = new[] { null, "Letzter Start", "Dernier démarrage" },
        ["Windows installed"] = new[] { null, "Installiert am", "Windows installé" },
        ["System age"] = new[] { null, "Systemalter", "Âge du système" },
        ["Boot history"] = new[] { null, "Startverlauf", "Hist. démarrages" },
        ["reading event log…"] = new[] { null, "Ereignisprotokoll wird gelesen…", "lecture du journal d'événements…" },
        ["Boots logged"] = new[] { null, "Starts (Protokoll)", "Démarrages notés" },
        ["Last shutdown"] = new[] { null, "Letzter Shutdown", "Dernier arrêt" },
        ["KELVINPRO TALLY  (this app, persisted)"] = new[] { null, "KELVINPRO-BILANZ  (diese App, gespeichert)", "BILAN KELVINPRO  (cette appli, enregistré)" },
        ["KelvinPRO version"] = new[] { null, "KelvinPRO-Version", "Version KelvinPRO" },
        ["Monitoring since"] = new[] { null, "Überwacht seit", "Surveillé depuis" },
        ["Total time on"] = new[] { null, "Gesamtlaufzeit", "Durée totale" },
        ["Boots counted"] = new[] { null, "Gezählte Starts", "Démarrages comptés" },
        ["sys.tempnote"] = new[] { "   ⚠  No CPU temperature: start KelvinPRO as Administrator.\n      Some boards also lack a supported sensor chip.", "   ⚠  Keine CPU-Temperatur: KelvinPRO als Administrator starten.\n      Manche Boards haben zudem keinen unterstützten Sensorchip.", "   ⚠  Pas de température CPU : lancez KelvinPRO en administrateur.\n      Certaines cartes n'ont pas non plus de puce de capteurs reconnue." },

        // Fans
        ["Enable manual fan control (advanced)"] = new[] { null, "Manuelle Lüftersteuerung aktivieren (für Fortgeschrittene)", "Activer le contrôle manuel des ventilateurs (avancé)" },
        ["Set ALL fans to Auto"] = new[] { null, "ALLE Lüfter auf Auto", "TOUS les ventilateurs en auto" },
        ["⚠  Fans set too low can overheat/damage hardware. Auto control is restored on exit."] = new[] { null, "⚠  Zu langsame Lüfter können Hardware überhitzen/beschädigen. Beim Beenden gilt wieder Auto.", "⚠  Des ventilateurs trop lents peuvent surchauffer/endommager le matériel. Retour en auto à la fermeture." },
        ["FAN SPEEDS"] = new[] { null, "LÜFTERDREHZAHLEN", "VITESSE DES VENTILATEURS" },
        ["FAN CONTROL"] = new[] { null, "LÜFTERSTEUERUNG", "CONTRÔLE DES VENTILATEURS" },
        ["No fans reported yet (fan sensors need Administrator)."] = new[] { null, "Noch keine Lüfter gemeldet (Lüftersensoren erfordern Administratorrechte).", "Aucun ventilateur détecté pour l'instant (les capteurs exigent les droits administrateur)." },
        ["Manual Fan Control — Warning"] = new[] { null, "Manuelle Lüftersteuerung — Warnung", "Contrôle manuel des ventilateurs — Avertissement" },
        ["fan.warn"] = new[] { "Manual fan control lets you set fan speeds yourself.\n\nA fan set too low can let the CPU or GPU overheat and damage the hardware. Keep an eye on the temperatures. All fans go back to Auto when KelvinPRO exits.\n\nEnable manual fan control?", "Mit der manuellen Lüftersteuerung legen Sie die Drehzahlen selbst fest.\n\nEin zu langsamer Lüfter kann CPU oder GPU überhitzen und die Hardware beschädigen. Behalten Sie die Temperaturen im Blick. Beim Beenden von KelvinPRO laufen alle Lüfter wieder auf Auto.\n\nManuelle Lüftersteuerung aktivieren?", "Le contrôle manuel vous permet de régler vous-même la vitesse des ventilateurs.\n\nUn ventilateur trop lent peut faire surchauffer le CPU ou le GPU et endommager le matériel. Surveillez les températures. Tous les ventilateurs repassent en auto à la fermeture de KelvinPRO.\n\nActiver le contrôle manuel des ventilateurs ?" },

        // Storage, Network
        ["storage.none"] = new[] { "No drives reported.", "Keine Laufwerke gemeldet.", "Aucun disque détecté." },
        ["smart.nodata"] = new[] { "SMART: no drive reports failure prediction.", "SMART: Kein Laufwerk liefert eine Ausfallvorhersage.", "SMART : aucun disque ne fournit de prévision de panne." },
        ["smart.ok"] = new[] { "SMART: OK — no failure predicted on {0} drive(s).", "SMART: OK — kein Ausfall vorhergesagt ({0} Laufwerk(e)).", "SMART : OK — aucune panne prévue ({0} disque(s))." },
        ["smart.warn"] = new[] { "SMART: WARNING — {0} of {1} drive(s) predict failure. Back up your data now!", "SMART: WARNUNG — {0} von {1} Laufwerk(en) melden einen drohenden Ausfall. Jetzt Daten sichern!", "SMART : ATTENTION — {0} disque(s) sur {1} prévoient une panne. Sauvegardez vos données maintenant !" },
        ["smart.unavail"] = new[] { "SMART: status unavailable (needs Windows and Administrator rights).", "SMART: Status nicht verfügbar (erfordert Windows und Administratorrechte).", "SMART : état indisponible (nécessite Windows et les droits administrateur)." },
        ["Download   "] = new[] { null, "Empfangen  ", "Réception  " },
        ["Upload     "] = new[] { null, "Senden     ", "Envoi      " },
        ["Utilization"] = new[] { null, "Auslastung ", "Utilisation" },
        ["net.total"] = new[] { "total {0}", "gesamt {0}", "total {0}" },
        ["No network adapters reported."] = new[] { null, "Keine Netzwerkadapter gemeldet.", "Aucune carte réseau détectée." },

        // Speed Test
        ["DOWNLOAD"] = new[] { null, "DOWNLOAD", "DESCENDANT" },
        ["UPLOAD"] = new[] { null, "UPLOAD", "MONTANT" },
        ["PING  (internet)"] = new[] { null, "PING  (Internet)", "PING  (Internet)" },
        ["▶  Run speed test"] = new[] { null, "▶  Speedtest starten", "▶  Lancer le test" },
        ["Idle — takes about 20 seconds. Close downloads/streams for a clean result."] = new[] { null, "Bereit — dauert etwa 20 Sekunden. Für ein sauberes Ergebnis Downloads/Streams schließen.", "En attente — environ 20 secondes. Fermez téléchargements et streams pour un résultat fiable." },
        ["Running…"] = new[] { null, "Läuft…", "En cours…" },
        ["Speed test failed."] = new[] { null, "Speedtest fehlgeschlagen.", "Échec du test de débit." },
        ["n/a"] = new[] { null, "k. A.", "n/d" },
        ["Done.  Speed via speed.cloudflare.com."] = new[] { null, "Fertig.  Geschwindigkeit über speed.cloudflare.com.", "Terminé.  Débit via speed.cloudflare.com." },
        ["nb.intro"] = new[] { "▍ SPEED TEST\n\n   Measures your internet connection: download and upload speed,\n   plus ping, jitter and packet loss to several servers.\n\n   For online games: ping under 20 ms is excellent, under 50 ms good;\n   jitter above 8 ms or any packet loss is felt as lag.", "▍ SPEEDTEST\n\n   Misst Ihre Internetverbindung: Download- und Upload-Geschwindigkeit\n   sowie Ping, Jitter und Paketverlust zu mehreren Servern.\n\n   Für Onlinespiele: Ping unter 20 ms ist hervorragend, unter 50 ms gut;\n   Jitter über 8 ms oder Paketverlust spürt man als Lag.", "▍ TEST DE DÉBIT\n\n   Mesure votre connexion internet : débit descendant et montant,\n   ainsi que ping, gigue et perte de paquets vers plusieurs serveurs.\n\n   Jeu en ligne : un ping sous 20 ms est excellent, sous 50 ms bon ;\n   une gigue au-delà de 8 ms ou toute perte de paquets se ressent en lag." },
        ["nb.speed"] = new[] { "▍ SPEED\n   Download                {0}\n   Upload                  {1}\n", "▍ GESCHWINDIGKEIT\n   Download                {0}\n   Upload                  {1}\n", "▍ DÉBIT\n   Descendant              {0}\n   Montant                 {1}\n" },
        ["LATENCY"] = new[] { null, "LATENZ", "LATENCE" },
        ["nb.cols"] = new[] { "Server", "Server", "Serveur" },
        ["Avg"] = new[] { null, "Mittel", "Moy." },
        ["Jitter"] = new[] { null, "Jitter", "Gigue" },
        ["Loss"] = new[] { null, "Verlust", "Perte" },
        ["nb.noreply"] = new[] { "No server answered the ping — check your connection or firewall.", "Kein Server hat auf den Ping geantwortet — Verbindung oder Firewall prüfen.", "Aucun serveur n'a répondu au ping — vérifiez votre connexion ou le pare-feu." },
        ["excellent"] = new[] { null, "hervorragend", "excellent" },
        ["good"] = new[] { null, "gut", "bon" },
        ["okay"] = new[] { null, "in Ordnung", "correct" },
        ["high"] = new[] { null, "hoch", "élevé" },
        ["nb.q"] = new[] { "Ping {1} ms — {0} for online gaming.", "Ping {1} ms — {0} für Onlinespiele.", "Ping {1} ms — {0} pour le jeu en ligne." },
        ["nb.loss"] = new[] { "{0} % packet loss — expect lag and rubber-banding.", "{0} % Paketverlust — mit Lags und Rucklern rechnen.", "{0} % de perte de paquets — attendez-vous à du lag." },
        ["nb.jit"] = new[] { "Jitter {0} ms — the ping is unsteady, games may stutter.", "Jitter {0} ms — der Ping schwankt, Spiele können ruckeln.", "Gigue {0} ms — le ping est instable, les jeux peuvent saccader." },
        ["Steady ping, no packet loss — good for online play."] = new[] { null, "Stabiler Ping, kein Paketverlust — gut für Onlinespiele.", "Ping stable, aucune perte de paquets — idéal pour le jeu en ligne." },

        // Bottleneck
        ["bn.intro"] = new[] { "▍ BOTTLENECK CHECK\n\n   Finds out what holds your FPS back: the GPU, the CPU or the RAM.\n\n   1. Start your game, then pick it above (Detect finds it).\n   2. Press Start and play normally for the chosen time.\n   3. The result shows up here, with what to do about it.\n\n   Play real gameplay, not menus — menus and loading screens skew it.", "▍ FLASCHENHALS-CHECK\n\n   Findet heraus, was Ihre FPS bremst: die GPU, die CPU oder der RAM.\n\n   1. Spiel starten und oben auswählen (Erkennen findet es).\n   2. Auf Start drücken und für die gewählte Zeit normal spielen.\n   3. Das Ergebnis erscheint hier, mit Tipps, was zu tun ist.\n\n   Echt spielen, nicht in Menüs — Menüs und Ladebildschirme\n   verfälschen das Ergebnis.", "▍ TEST DE GOULOT D'ÉTRANGLEMENT\n\n   Détermine ce qui limite vos FPS : le GPU, le CPU ou la RAM.\n\n   1. Lancez votre jeu, puis choisissez-le ci-dessus (Détecter le trouve).\n   2. Appuyez sur Lancer et jouez normalement pendant la durée choisie.\n   3. Le résultat s'affiche ici, avec les mesures à prendre.\n\n   Jouez vraiment, pas dans les menus — menus et chargements\n   faussent le résultat." },
        ["GPU load  (%)"] = new[] { null, "GPU-Last  (%)", "Charge GPU  (%)" },
        ["Busiest CPU core  (%)"] = new[] { null, "Meistbelasteter CPU-Kern  (%)", "Cœur CPU le plus chargé  (%)" },
        ["Idle — pick your game, then press Start."] = new[] { null, "Bereit — Spiel wählen, dann auf Start drücken.", "En attente — choisissez votre jeu, puis appuyez sur Lancer." },
        ["Game:"] = new[] { null, "Spiel:", "Jeu :" },
        ["Detect"] = new[] { null, "Erkennen", "Détecter" },
        ["for"] = new[] { null, "für", "sur" },
        ["1 min"] = new[] { null, "1 min", "1 min" },
        ["3 min"] = new[] { null, "3 min", "3 min" },
        ["5 min"] = new[] { null, "5 min", "5 min" },
        ["10 min"] = new[] { null, "10 min", "10 min" },
        ["▶  Start bottleneck check"] = new[] { null, "▶  Flaschenhals-Check starten", "▶  Lancer le test" },
        ["■  Stop"] = new[] { null, "■  Stopp", "■  Arrêter" },
        ["Pick a game first — press Detect if the list is empty."] = new[] { null, "Zuerst ein Spiel wählen — bei leerer Liste auf Erkennen drücken.", "Choisissez d'abord un jeu — appuyez sur Détecter si la liste est vide." },
        ["bn.analysing"] = new[] { "▍ ANALYSING  {0}\n\n   Keep playing as usual — the check reads GPU, CPU cores and RAM\n   once a second. The result appears here when it ends.", "▍ ANALYSE LÄUFT  {0}\n\n   Spielen Sie normal weiter — der Check liest GPU, CPU-Kerne und RAM\n   einmal pro Sekunde. Das Ergebnis erscheint hier am Ende.", "▍ ANALYSE EN COURS  {0}\n\n   Continuez à jouer normalement — le test lit GPU, cœurs CPU et RAM\n   une fois par seconde. Le résultat s'affichera ici à la fin." },
        ["bn.status"] = new[] { "Analysing {0}  ·  {1}:{2:00} left  ·  GPU {3:0} %  ·  top core {4:0} %  ·  {5} pinned  ·  RAM {6:0} %  ·  {7}", "Analysiere {0}  ·  noch {1}:{2:00}  ·  GPU {3:0} %  ·  Top-Kern {4:0} %  ·  {5} am Limit  ·  RAM {6:0} %  ·  {7}", "Analyse de {0}  ·  reste {1}:{2:00}  ·  GPU {3:0} %  ·  cœur max {4:0} %  ·  {5} saturés  ·  RAM {6:0} %  ·  {7}" },
        ["RAM-bound"] = new[] { null, "RAM-limitiert", "limité par la RAM" },
        ["balanced"] = new[] { null, "ausgeglichen", "équilibré" },
        ["GPU-bound"] = new[] { null, "GPU-limitiert", "limité par le GPU" },
        ["CPU-bound"] = new[] { null, "CPU-limitiert", "limité par le CPU" },
        ["neither maxed"] = new[] { null, "nichts am Limit", "rien au maximum" },
        ["The game closed before the check finished."] = new[] { null, "Das Spiel wurde vor Ende des Checks beendet.", "Le jeu s'est fermé avant la fin du test." },
        ["Stopped — no samples collected."] = new[] { null, "Gestoppt — keine Messwerte erfasst.", "Arrêté — aucun échantillon collecté." },
        ["Done — result below."] = new[] { null, "Fertig — Ergebnis unten.", "Terminé — résultat ci-dessous." },
        ["No data was collected — the check ran too briefly. Try again and let it run."] = new[] { null, "Keine Daten erfasst — der Check lief zu kurz. Erneut versuchen und laufen lassen.", "Aucune donnée collectée — le test a été trop court. Réessayez et laissez-le tourner." },
        ["NEITHER MAXED OUT"] = new[] { null, "NICHTS AM LIMIT", "RIEN N'EST AU MAXIMUM" },
        ["RAM IS THE BOTTLENECK"] = new[] { null, "DER RAM IST DER FLASCHENHALS", "LA RAM EST LE GOULOT D'ÉTRANGLEMENT" },
        ["GPU IS THE BOTTLENECK"] = new[] { null, "DIE GPU IST DER FLASCHENHALS", "LE GPU EST LE GOULOT D'ÉTRANGLEMENT" },
        ["CPU IS THE BOTTLENECK"] = new[] { null, "DIE CPU IST DER FLASCHENHALS", "LE CPU EST LE GOULOT D'ÉTRANGLEMENT" },
        ["WELL BALANCED"] = new[] { null, "GUT AUSGEGLICHEN", "BIEN ÉQUILIBRÉ" },
        ["bn.rec.neither"] = new[] { "Neither the GPU nor any CPU core stayed maxed out. The game is most likely capped — by a frame limiter, V-Sync or the monitor's refresh rate — or much of the time went to menus and loading screens. Your hardware has headroom; to see the real limit, lift the cap and test again during actual gameplay.", "Weder die GPU noch ein CPU-Kern war dauerhaft ausgelastet. Meist ist das Spiel begrenzt — durch einen FPS-Limiter, V-Sync oder die Bildwiederholrate des Monitors — oder viel Zeit lief in Menüs und Ladebildschirmen. Ihre Hardware hat Reserven; um das echte Limit zu sehen, die Begrenzung aufheben und im echten Spielgeschehen erneut testen.", "Ni le GPU ni aucun cœur CPU n'est resté au maximum. Le jeu est sans doute bridé — par un limiteur de FPS, la V-Sync ou la fréquence de l'écran — ou une grande partie du temps s'est passée dans les menus et les chargements. Votre matériel a de la marge ; pour voir la vraie limite, retirez le bridage et refaites le test en pleine partie." },
        ["bn.rec.ram"] = new[] { "Your RAM was nearly full for much of the check, so Windows had to swap to disk — that causes stutter and long frame times. Close background apps (browsers, launchers), lower texture quality, or add more RAM.", "Ihr RAM war einen Großteil der Zeit fast voll, daher musste Windows auf die Festplatte auslagern — das verursacht Ruckler und lange Frametimes. Hintergrund-Apps schließen (Browser, Launcher), Texturqualität senken oder mehr RAM einbauen.", "Votre RAM était presque pleine la plupart du temps, Windows a donc dû utiliser le disque — d'où des saccades et des temps d'image longs. Fermez les applis en arrière-plan (navigateurs, launchers), baissez la qualité des textures ou ajoutez de la RAM." },
        ["bn.rec.gpu"] = new[] { "Your GPU was the part working hardest — maxed out while the CPU still had headroom. This is the ideal situation for maximum visuals. To gain FPS: lower graphics settings or resolution, or move to a stronger GPU.", "Ihre GPU hat am meisten gearbeitet — voll ausgelastet, während die CPU noch Reserven hatte. Das ist die ideale Situation für maximale Grafik. Für mehr FPS: Grafikeinstellungen oder Auflösung senken oder auf eine stärkere GPU umsteigen.", "Votre GPU a le plus travaillé — au maximum alors que le CPU avait encore de la marge. C'est la situation idéale pour un rendu maximal. Pour gagner des FPS : baissez les réglages graphiques ou la résolution, ou passez à un GPU plus puissant." },
        ["bn.rec.cpu"] = new[] { "At least one CPU core was maxed out while the GPU still had headroom — the GPU was waiting for the CPU. To gain FPS: lower CPU-heavy settings (view distance, crowds, physics) and close background apps. Graphics can go up for free, since the GPU has room. A faster CPU helps most.", "Mindestens ein CPU-Kern war voll ausgelastet, während die GPU noch Reserven hatte — die GPU hat auf die CPU gewartet. Für mehr FPS: CPU-lastige Einstellungen senken (Sichtweite, Menschenmengen, Physik) und Hintergrund-Apps schließen. Die Grafik kann ohne Verlust höher, die GPU hat Luft. Am meisten hilft eine schnellere CPU.", "Au moins un cœur CPU était au maximum alors que le GPU avait encore de la marge — le GPU attendait le CPU. Pour gagner des FPS : baissez les réglages gourmands en CPU (distance d'affichage, foules, physique) et fermez les applis en arrière-plan. Les graphismes peuvent monter sans coût, le GPU a de la marge. Un CPU plus rapide aide le plus." },
        ["bn.rec.balanced"] = new[] { "The GPU and the busiest CPU core were both maxed out most of the time — your system is well matched for this game. Upgrading just one part will gain little; lower settings if you want more FPS.", "GPU und meistbelasteter CPU-Kern waren meist beide voll ausgelastet — Ihr System ist für dieses Spiel gut abgestimmt. Nur ein Teil aufzurüsten bringt wenig; für mehr FPS die Einstellungen senken.", "Le GPU et le cœur CPU le plus chargé étaient tous deux au maximum la plupart du temps — votre système est bien équilibré pour ce jeu. Améliorer une seule pièce apportera peu ; baissez les réglages pour plus de FPS." },
        ["RESULT"] = new[] { null, "ERGEBNIS", "RÉSULTAT" },
        ["Game"] = new[] { null, "Spiel", "Jeu" },
        ["Duration"] = new[] { null, "Dauer", "Durée" },
        ["stopped early — "] = new[] { null, "vorzeitig gestoppt — ", "arrêté plus tôt — " },
        ["bn.min"] = new[] { "{0}:{1:00} min", "{0}:{1:00} min", "{0}:{1:00} min" },
        ["Samples (1/sec)"] = new[] { null, "Messwerte (1/s)", "Échantillons (1/s)" },
        ["AVERAGES"] = new[] { null, "DURCHSCHNITTSWERTE", "MOYENNES" },
        ["GPU load"] = new[] { null, "GPU-Last", "Charge GPU" },
        ["CPU total (misleading)"] = new[] { null, "CPU gesamt (täuscht)", "CPU total (trompeur)" },
        ["Busiest single core"] = new[] { null, "Meistbelasteter Kern", "Cœur le plus chargé" },
        ["Cores pinned (avg)"] = new[] { null, "Kerne am Limit (Ø)", "Cœurs saturés (moy.)" },
        ["bn.of"] = new[] { " of {0}", " von {0}", " sur {0}" },
        ["RAM used"] = new[] { null, "RAM belegt", "RAM utilisée" },
        ["bn.peak"] = new[] { " %  (peak {0} %)", " %  (Spitze {0} %)", " %  (pic {0} %)" },
        ["Peak game CPU"] = new[] { null, "Spiel-CPU Spitze", "Pic CPU du jeu" },
        ["TIME BREAKDOWN"] = new[] { null, "ZEITANTEILE", "RÉPARTITION DU TEMPS" },
        ["Balanced (both maxed)"] = new[] { null, "Beide am Limit", "Équilibré (les deux)" },
        ["Neither (capped/menus)"] = new[] { null, "Keins (Limit/Menüs)", "Aucun (bridé/menus)" },
        ["WHAT IT MEANS"] = new[] { null, "WAS ES BEDEUTET", "CE QUE CELA SIGNIFIE" },
        ["bn.headsup"] = new[] { "Heads-up: RAM was nearly full for {0} of the check (peak {1} %). Close background apps or add more RAM to avoid stutter.", "Hinweis: Der RAM war während {0} des Checks fast voll (Spitze {1} %). Hintergrund-Apps schließen oder mehr RAM einbauen, um Ruckler zu vermeiden.", "À noter : la RAM était presque pleine pendant {0} du test (pic {1} %). Fermez les applis en arrière-plan ou ajoutez de la RAM pour éviter les saccades." },

        // Long Time Logging
        ["ll.intro"] = new[] { "▍ LONG TIME LOGGING\n\n   Records your PC's health once a minute — temperatures, voltages,\n   power, clocks, loads and the top fan — into one CSV file per day in\n   a cloud folder, so the history survives even if this PC does not.\n\n   After a few days the analysis compares your last 2 days with the\n   long-term baseline and names warning signs early: a CPU running\n   hotter, fans spinning faster, a widening GPU hot-spot gap.", "▍ LANGZEITPROTOKOLL\n\n   Zeichnet einmal pro Minute den Zustand Ihres PCs auf — Temperaturen,\n   Spannungen, Leistung, Takt, Last und den schnellsten Lüfter — in eine\n   CSV-Datei pro Tag in einem Cloud-Ordner. So bleibt der Verlauf\n   erhalten, auch wenn dieser PC ausfällt.\n\n   Nach einigen Tagen vergleicht die Analyse die letzten 2 Tage mit dem\n   Langzeit-Normalwert und meldet Warnzeichen früh: eine heißere CPU,\n   schneller drehende Lüfter, eine wachsende GPU-Hotspot-Differenz.", "▍ JOURNAL LONGUE DURÉE\n\n   Enregistre chaque minute l'état de votre PC — températures, tensions,\n   puissance, fréquences, charges et ventilateur le plus rapide — dans un\n   fichier CSV par jour, dans un dossier cloud : l'historique survit\n   même si ce PC tombe en panne.\n\n   Après quelques jours, l'analyse compare vos 2 derniers jours à la\n   référence à long terme et signale tôt les signes d'alerte : CPU plus\n   chaud, ventilateurs plus rapides, écart GPU/point chaud qui grandit." },
        ["ll.alpha"] = new[] { "ALPHA  ·  Long Time Logging is an early feature — its analysis rules may still change.", "ALPHA  ·  Das Langzeitprotokoll ist eine frühe Funktion — die Analyseregeln können sich noch ändern.", "ALPHA  ·  Le journal longue durée est une fonction précoce — ses règles d'analyse peuvent encore changer." },
        ["Analyze history for warning signs"] = new[] { null, "Verlauf auf Warnzeichen prüfen", "Analyser l'historique (signes d'alerte)" },
        ["Compares your last 2 days against your long-term baseline."] = new[] { null, "Vergleicht Ihre letzten 2 Tage mit Ihrem Langzeit-Normalwert.", "Compare vos 2 derniers jours à votre référence à long terme." },
        ["Cloud folder:"] = new[] { null, "Cloud-Ordner:", "Dossier cloud :" },
        ["(not set — choose a cloud folder)"] = new[] { null, "(nicht festgelegt — Cloud-Ordner wählen)", "(non défini — choisissez un dossier cloud)" },
        ["Browse…"] = new[] { null, "Durchsuchen…", "Parcourir…" },
        ["Detected:"] = new[] { null, "Erkannt:", "Détectés :" },
        ["Start recording automatically when Kelvin opens"] = new[] { null, "Aufzeichnung beim Öffnen von Kelvin automatisch starten", "Démarrer l'enregistrement automatiquement à l'ouverture de Kelvin" },
        ["no cloud folder found — install OneDrive/Google Drive/Dropbox, or use Browse"] = new[] { null, "kein Cloud-Ordner gefunden — OneDrive/Google Drive/Dropbox installieren oder Durchsuchen nutzen", "aucun dossier cloud trouvé — installez OneDrive/Google Drive/Dropbox ou utilisez Parcourir" },
        ["● Recording — click to stop"] = new[] { null, "● Aufzeichnung — Klick zum Stoppen", "● Enregistrement — cliquez pour arrêter" },
        ["● Start recording"] = new[] { null, "● Aufzeichnung starten", "● Démarrer l'enregistrement" },
        ["Choose a folder inside your cloud storage (OneDrive, Google Drive, Dropbox…)"] = new[] { null, "Ordner in Ihrem Cloud-Speicher wählen (OneDrive, Google Drive, Dropbox…)", "Choisissez un dossier dans votre stockage cloud (OneDrive, Google Drive, Dropbox…)" },
        ["ll.localwarn"] = new[] { "This folder is not in a known cloud storage (OneDrive, Google Drive, Dropbox, iCloud Drive).\n\nIf this disk fails, the health history is lost with it. Use this folder anyway?", "Dieser Ordner liegt in keinem bekannten Cloud-Speicher (OneDrive, Google Drive, Dropbox, iCloud Drive).\n\nFällt dieses Laufwerk aus, geht der Verlauf mit verloren. Ordner trotzdem verwenden?", "Ce dossier ne se trouve dans aucun stockage cloud connu (OneDrive, Google Drive, Dropbox, iCloud Drive).\n\nSi ce disque tombe en panne, l'historique est perdu avec lui. Utiliser ce dossier quand même ?" },
        ["Local folder?"] = new[] { null, "Lokaler Ordner?", "Dossier local ?" },
        ["Not recording — choose a cloud folder first."] = new[] { null, "Keine Aufzeichnung — zuerst einen Cloud-Ordner wählen.", "Pas d'enregistrement — choisissez d'abord un dossier cloud." },
        ["local (not cloud!)"] = new[] { null, "lokal (keine Cloud!)", "local (pas de cloud !)" },
        ["● Recording"] = new[] { null, "● Aufzeichnung läuft", "● Enregistrement" },
        ["Paused"] = new[] { null, "Pausiert", "En pause" },
        ["ll.history"] = new[] { "history: {0} files, {1} MB", "Verlauf: {0} Dateien, {1} MB", "historique : {0} fichiers, {1} Mo" },
        ["Choose a cloud folder and record for a few days first."] = new[] { null, "Zuerst einen Cloud-Ordner wählen und einige Tage aufzeichnen.", "Choisissez d'abord un dossier cloud et enregistrez pendant quelques jours." },
        ["Analysing your history…"] = new[] { null, "Verlauf wird analysiert…", "Analyse de l'historique…" },

        // Health analysis (HealthLog)
        ["ll.nofolder"] = new[] { "The log folder {0} does not exist — record first or choose another folder.", "Der Protokollordner {0} existiert nicht — zuerst aufzeichnen oder einen anderen Ordner wählen.", "Le dossier du journal {0} n'existe pas — enregistrez d'abord ou choisissez un autre dossier." },
        ["ll.needmore"] = new[] { "▍ NOT ENOUGH HISTORY YET\n\n   Recorded so far: {0} day(s), {1} rows.\n   Keep recording for {2} more day(s): the analysis needs a baseline\n   of several days plus your last 2 days.", "▍ NOCH ZU WENIG VERLAUF\n\n   Bisher aufgezeichnet: {0} Tag(e), {1} Zeilen.\n   Noch {2} Tag(e) weiter aufzeichnen: Die Analyse braucht einen\n   Referenzzeitraum von mehreren Tagen plus Ihre letzten 2 Tage.", "▍ HISTORIQUE ENCORE INSUFFISANT\n\n   Enregistré jusqu'ici : {0} jour(s), {1} lignes.\n   Continuez encore {2} jour(s) : l'analyse a besoin d'une référence\n   de plusieurs jours plus vos 2 derniers jours." },
        ["HISTORY"] = new[] { null, "VERLAUF", "HISTORIQUE" },
        ["Baseline"] = new[] { null, "Referenzzeitraum", "Référence" },
        ["Last 2 days"] = new[] { null, "Letzte 2 Tage", "2 derniers jours" },
        ["ll.rows"] = new[] { "{0} rows, {1} day(s)  ({2} – {3})", "{0} Zeilen, {1} Tag(e)  ({2} – {3})", "{0} lignes, {1} jour(s)  ({2} – {3})" },
        ["WARNING SIGNS"] = new[] { null, "WARNZEICHEN", "SIGNES D'ALERTE" },
        ["ll.allclear"] = new[] { "No warning signs — your last 2 days match your baseline.", "Keine Warnzeichen — Ihre letzten 2 Tage entsprechen dem Normalwert.", "Aucun signe d'alerte — vos 2 derniers jours correspondent à la référence." },
        ["ll.w.temp"] = new[] { "{0} runs {3} °C hotter than its baseline ({1} → {2} °C).", "{0} liegt {3} °C über dem Normalwert ({1} → {2} °C).", "{0} : {3} °C de plus que la référence ({1} → {2} °C)." },
        ["ll.w.fan"] = new[] { "Top fan spins {2} % faster at the same load ({0} → {1} RPM) — dust or a worn fan?", "Schnellster Lüfter dreht bei gleicher Last {2} % schneller ({0} → {1} U/min) — Staub oder verschlissener Lüfter?", "Le ventilateur le plus rapide tourne {2} % plus vite à charge égale ({0} → {1} tr/min) — poussière ou usure ?" },
        ["ll.w.gap"] = new[] { "GPU hot-spot gap widened by {2} °C ({0} → {1} °C) — thermal paste may be drying out.", "GPU-Hotspot-Differenz um {2} °C gewachsen ({0} → {1} °C) — Wärmeleitpaste trocknet evtl. aus.", "Écart GPU/point chaud accru de {2} °C ({0} → {1} °C) — la pâte thermique sèche peut-être." },
        ["ll.w.clock"] = new[] { "{0} is {3} % lower at the same load ({1} → {2} MHz) — throttling?", "{0} bei gleicher Last {3} % niedriger ({1} → {2} MHz) — Drosselung?", "{0} : {3} % plus basse à charge égale ({1} → {2} MHz) — bridage ?" },
        ["baseline → last 2 days"] = new[] { null, "Referenz → letzte 2 Tage", "référence → 2 derniers jours" },
        ["CPU temperature"] = new[] { null, "CPU-Temperatur", "Température CPU" },
        ["CPU voltage"] = new[] { null, "CPU-Spannung", "Tension CPU" },
        ["CPU power"] = new[] { null, "CPU-Leistung", "Puissance CPU" },
        ["CPU clock"] = new[] { null, "CPU-Takt", "Fréquence CPU" },
        ["CPU load"] = new[] { null, "CPU-Last", "Charge CPU" },
        ["GPU temperature"] = new[] { null, "GPU-Temperatur", "Température GPU" },
        ["GPU hot spot"] = new[] { null, "GPU-Hotspot", "Point chaud GPU" },
        ["GPU memory (VRAM)"] = new[] { null, "GPU-Speicher (VRAM)", "Mémoire GPU (VRAM)" },
        ["GPU voltage"] = new[] { null, "GPU-Spannung", "Tension GPU" },
        ["GPU power"] = new[] { null, "GPU-Leistung", "Puissance GPU" },
        ["GPU clock"] = new[] { null, "GPU-Takt", "Fréquence GPU" },
        ["Board (hottest)"] = new[] { null, "Mainboard (heißester)", "Carte mère (max)" },
        ["Top fan"] = new[] { null, "Schnellster Lüfter", "Ventilateur max" },
        ["Storage (hottest)"] = new[] { null, "Laufwerk (heißestes)", "Stockage (max)" },

        // Speed test progress (NetBench)
        ["Pinging {0}…"] = new[] { null, "Ping an {0}…", "Ping de {0}…" },
        ["Measuring download…"] = new[] { null, "Download wird gemessen…", "Mesure du débit descendant…" },
        ["Measuring upload…"] = new[] { null, "Upload wird gemessen…", "Mesure du débit montant…" },
        ["Speed test failed — the speed server could not be reached."] = new[] { null, "Speedtest fehlgeschlagen — der Speedtest-Server war nicht erreichbar.", "Échec du test — le serveur de débit est injoignable." },

        // Race Bench
        ["Race Bench"] = new[] { null, "Benchmark", "Banc d'essai" },
        ["READ"] = new[] { null, "LESEN", "LECTURE" },
        ["WRITE"] = new[] { null, "SCHREIBEN", "ÉCRITURE" },
        ["▶  Run RAM bench"] = new[] { null, "▶  RAM-Benchmark starten", "▶  Lancer le test RAM" },
        ["Idle — takes a few seconds. Close heavy apps for a clean result."] = new[] { null, "Bereit — dauert einige Sekunden. Für ein sauberes Ergebnis aufwendige Apps schließen.", "En attente — quelques secondes. Fermez les applis gourmandes pour un résultat fiable." },
        ["Measuring RAM write speed…"] = new[] { null, "RAM-Schreibgeschwindigkeit wird gemessen…", "Mesure de la vitesse d'écriture RAM…" },
        ["Measuring RAM read speed…"] = new[] { null, "RAM-Lesegeschwindigkeit wird gemessen…", "Mesure de la vitesse de lecture RAM…" },
        ["Measuring RAM latency…"] = new[] { null, "RAM-Latenz wird gemessen…", "Mesure de la latence RAM…" },
        ["RAM bench failed."] = new[] { null, "RAM-Benchmark fehlgeschlagen.", "Échec du test RAM." },
        ["Done  ·  best of 3 passes  ·  {0} MB over {1} threads"] = new[] { null, "Fertig  ·  bester von 3 Durchläufen  ·  {0} MB auf {1} Threads", "Terminé  ·  meilleur de 3 passes  ·  {0} Mo sur {1} threads" },
        ["RAM BENCH"] = new[] { null, "RAM-BENCHMARK", "TEST RAM" },
        ["Read"] = new[] { null, "Lesen", "Lecture" },
        ["Write"] = new[] { null, "Schreiben", "Écriture" },
        ["Latency"] = new[] { null, "Latenz", "Latence" },
        ["Buffer"] = new[] { null, "Puffer", "Tampon" },
        ["Threads"] = new[] { null, "Threads", "Threads" },
        ["rb.lat.fast"] = new[] { "Latency under 80 ns — fast RAM with tight timings.", "Latenz unter 80 ns — schneller RAM mit scharfen Timings.", "Latence sous 80 ns — RAM rapide aux timings serrés." },
        ["rb.lat.ok"] = new[] { "Latency 80–120 ns — typical for desktop RAM.", "Latenz 80–120 ns — typisch für Desktop-RAM.", "Latence de 80 à 120 ns — typique d'une RAM de PC de bureau." },
        ["rb.lat.slow"] = new[] { "Latency above 120 ns — slow; check that XMP/EXPO is on and the RAM runs in dual channel.", "Latenz über 120 ns — langsam; prüfen, ob XMP/EXPO aktiv ist und der RAM im Dual-Channel läuft.", "Latence au-delà de 120 ns — lente ; vérifiez que XMP/EXPO est activé et que la RAM tourne en dual channel." },
        ["▶  Run disk bench"] = new[] { null, "▶  Datenträger-Benchmark starten", "▶  Lancer le test disque" },
        ["Idle — writes a temporary file in {0}"] = new[] { null, "Bereit — schreibt eine temporäre Datei in {0}", "En attente — écrit un fichier temporaire dans {0}" },
        ["Sequential 1 MiB"] = new[] { null, "Sequenziell 1 MiB", "Séquentiel 1 Mio" },
        ["Random 4 KiB"] = new[] { null, "Zufällig 4 KiB", "Aléatoire 4 Kio" },
        ["Disk: {0}, {1}…"] = new[] { null, "Datenträger: {0}, {1}…", "Disque : {0}, {1}…" },
        ["Done."] = new[] { null, "Fertig.", "Terminé." },

        // 3D View
        ["3D View"] = new[] { null, "3D-Ansicht", "Vue 3D" },
        ["MSAA"] = new[] { null, "MSAA", "MSAA" },
        ["Anisotropy"] = new[] { null, "Anisotropie", "Anisotropie" },
        ["Shadows"] = new[] { null, "Schatten", "Ombres" },
        ["Point light"] = new[] { null, "Punktlicht", "Lumière ponctuelle" },
        ["3d.error"] = new[] { "3D view unavailable: {0}", "3D-Ansicht nicht verfügbar: {0}", "Vue 3D indisponible : {0}" },
    };
}
