/*
 * Boxes one object for type-tagged JSON transfer; ToString shows its value and type name.
 */
namespace Gravity {
	public class ObjectWrapper {
		public object obj;

		public ObjectWrapper(object obj) {
			this.obj = obj;
		}

		public override string ToString() {
			return string.Format("[object={0}, type={1}]",obj,obj != null ? obj.GetType().Name : "Null");
		}
	}
}
