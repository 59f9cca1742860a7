/*
 * Lists the attachment kinds, including linked mesh alongside mesh.
 */
namespace Spine {
	public enum AttachmentType {
		Region, Boundingbox, Mesh, Linkedmesh, Path, Point, Clipping
	}
}
