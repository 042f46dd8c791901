/*
 * Declares three progress callbacks for a host to implement; OnTick receives a Thread, which is
 * why System.Threading is imported.
 */
using System.Threading;

namespace Draridex.Commons.Aspects.WinForms.Asynchronousity {

	///<summary>
	///Progress-enabled.
	///</summary>
	public interface IAsynchronous {

		void OnStart(string message);

		void OnTick(Thread thread);

		void OnComplete();
	}
}
