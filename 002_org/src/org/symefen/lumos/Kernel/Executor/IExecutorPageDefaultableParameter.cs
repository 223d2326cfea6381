/*
 * Settings for an executor page that can take defaults: a settable Name and a settable
 * ColumnCount.
 */
namespace org.symefen.lumos.Kernel.Executor {
	public interface IExecutorPageDefaultableParameter {

		string Name { get; set; }
		int ColumnCount { get; set; }

	}
}
