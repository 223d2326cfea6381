/*
 * Executor settings that can take defaults. They cover the executor type, the fader, flash and
 * intensity priority modes, swop protection, fader and flash upper bounds and fade times, option
 * flags, and four buttons that each have a key and a toggle flag.
 */
namespace org.symefen.lumos.Kernel.Executor {
	public interface IExecutorDefaultableParameter {

		string Name { get; }
		EExecutorType ExecutorType { get; }
		EExecutorFaderMode FaderMode { get; }
		EExecutorFlashMode FlashMode { get; }
		bool SwopProtect { get; }
		EExecutorFaderType FaderType { get; }

		double FaderUpperBound { get; }
		double FlashUpperBound { get; }

		int FaderFadeUp { get; }
		int FaderFadeDown { get; }
		int FlashFadeUp { get; }
		int FlashFadeDown { get; }

		EExecutorIntensityPriority IntensityPriority { get; }
		EExecutorOptions Options { get; }
		bool HasOption(EExecutorOptions o);

		string Button1Key { get; }
		string Button2Key { get; }
		string Button3Key { get; }
		string Button4Key { get; }

		bool Button1IsToggle { get; }
		bool Button2IsToggle { get; }
		bool Button3IsToggle { get; }
		bool Button4IsToggle { get; }

	}
}
